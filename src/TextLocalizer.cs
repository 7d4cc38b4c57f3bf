using UnityEngine;
using UnityEngine.UI;

[DefaultExecutionOrder(100)]
public class TextLocalizer : MonoBehaviour
{
    [SerializeField] private string textId = string.Empty;

    private TextLocalizeManager textLocalizeManager;


    /// <summary>
    /// The manager must already be in the scene at Awake. Its Start loads the texts; the execution
    /// order above makes this Start run after it.
    /// </summary>
    private void Awake()
    {
        textLocalizeManager = FindObjectOfType<TextLocalizeManager>();
    }

    private void Start()
    {
        ChangeLang(Application.systemLanguage);
    }

    public void ChangeLang(SystemLanguage lang)
    {
        // Textを使っているUIにIDが指定されているか確認
        if (string.IsNullOrEmpty(textId))
        {
            return;
        }

        var text = textLocalizeManager.GetLocalizedText(lang, textId);

        // Tries each target kind in order and stops at the first that takes the text.
        if (TryChange_TextUI(text) || TryChange_xxx(text))
        {
            return;
        }

        // 指定のUIが見つからなかった
        Debug.Log("書き換え対象のUIが見つかりませんでした！");
    }

    private bool TryChange_TextUI(string text)
    {
        var textUI = GetComponent<Text>();
        if (textUI != null)
        {
            textUI.text = text;
            return true;
        }

        return false;
    }

    private bool TryChange_xxx(string text)
    {
        return false;
    }
}
