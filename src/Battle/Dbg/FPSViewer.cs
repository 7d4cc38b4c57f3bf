/*
 * Shows the average frame rate on a Text, refreshed once more than 0.1 seconds have passed since
 * the last refresh, using the frames and deltaTime summed over that window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle.Dbg
{
	/// <summary>
	/// FPSを表示するクラス
	/// </summary>
	public class FPSViewer : MonoBehaviour
	{
		private static readonly string ViewText = "FPS:";
	    private Text m_Text;

	    private int m_Count;        // 現在までの更新回数
	    private float m_TotalTime;  // 更新にかかった時間
	    private float m_OldTime;	// 最後に表示
		
		// Use this for initialization
		void Awake()
		{
	        m_Text = UnityEx.SafeGetComponent<Text>( transform );
	        m_Text.text = ViewText;
	    }
		void Start(){
	        m_OldTime = Time.time;
	    }
		
		// Update is called once per frame
		void Update()
		{
	 
	        // 前回表示時から0.1f秒たったら表示を更新する
	        if ( (Time.time - m_OldTime) > 0.1f) {
	            // Frames divided by summed deltaTime: for example, 7 frames over 0.116 s displays
	            // 60.34, since "F" formats with two decimals.
	            m_Text.text = ViewText + ( m_Count / m_TotalTime ).ToString( "F" );
	            m_OldTime = Time.time;
	            m_TotalTime = 0;
	            m_Count = 0;
	        }
	 
	        // Accumulated after the check, so the frame that triggers a refresh is the first frame
	        // of the new window.
	        m_TotalTime += Time.deltaTime;
	        m_Count += 1;
		}
	}
}
