/*
 * On Start, gives this object's button a common button SE listener set to the touch and
 * screen-transition cues, unless the button already has one.
 */
using UnityEngine;

public class FooterButtonSESwitch : MonoBehaviour {

	[SerializeField]
	private SceneName target;

	// ボタン押下時の音の初期化
	void Start()
	{
		var button = GetComponent<UnityEngine.UI.Button>();
		var listener = button.gameObject.GetComponent<General.CommonButtonSEListener>();
		// An existing listener is kept as is, so cues set on it in the inspector are not
		// overwritten.
		if (null == listener)
		{
			SetSEListener(button);
		}
	}

	public enum SceneName
	{
		TopMenu = 0,
		DeckSelect,
		DeckList,
		Shop,
		PackOpen,
		Terminal,
	}

	void SetSEListener(UnityEngine.UI.Button button)
	{
		var listener = button.gameObject.AddComponent<General.CommonButtonSEListener>();
		listener.ChangeCueIdTouch(General.CommonSEManager.CueId.kTouch);
		listener.ChangeCueIdDecide(General.CommonSEManager.CueId.kScreenTransition);
	}
}
