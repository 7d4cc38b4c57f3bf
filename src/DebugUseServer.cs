/*
 * Hides its own GameObject in Start, so the server-name display appears only once re-enabled.
 */
using UnityEngine;

using UnityEngine.UI;

public class DebugUseServer : MonoBehaviour
{
    [SerializeField]
    [Tooltip("使用サーバー名テキスト")]
    private Text m_text;

    void Start ()
    {
        gameObject.SetActive(false);
		gameObject.SetActive(false);
    }
}
