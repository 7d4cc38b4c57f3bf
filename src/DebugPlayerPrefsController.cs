/*
 * Wipes every PlayerPrefs entry once the attached control has been held for PUSH_TIME seconds,
 * then clears the user ID text and opens an OK dialog reporting it. OnPointerDown arms the
 * countdown that Update runs down; release, re-enabling or completion resets it, so only an
 * unbroken hold counts. Start hides the object, so it works only once re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

using General;

public class DebugPlayerPrefsController : MonoBehaviour
{
    [SerializeField]
    [Tooltip("ユーザーIDテキスト")]
    private Text m_userIdText;

    [SerializeField]
    [Tooltip("ユーザーデータを削除するために押し続ける時間")]
    private float PUSH_TIME = 10.0f;

    private float m_time;
    private bool m_push;

    void Start()
    {
        gameObject.SetActive(false);
    }

    private void Init()
    {
        m_time = PUSH_TIME;
        m_push = false;
    }

    private void Reset()
    {
        Init ();
    }

    void OnEnable()
    {
        Init ();
    }

    void Update()
    {
        if ( m_push )
        {
            m_time -= Time.deltaTime;
            if ( m_time < 0.0f )
            {
                PlayerPrefs.DeleteAll();

                m_userIdText.text = string.Empty;

                CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
                dialog.SetAction( null, null );
                dialog.SetInfo("ユーザーデータ", "ユーザーデータを削除しました。" );
                dialog.Open( CommonDialogOK.ButtonType.CLOSE );

                Reset ();
            }
        }
    }

    public void OnPointerDown()
    {
        m_push = true;
    }

    public void OnPointerUp()
    {
        Reset ();
    }
}
