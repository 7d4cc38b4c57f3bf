/*
 * Loads localized strings from JSON text assets in Resources at Start and serves them by text ID
 * and language. Each entry under "datalist" becomes a LangData map from SystemLanguage to string.
 * ChangeAll pushes a language to every TextLocalizer in the scene, and each one then calls
 * GetLocalizedText.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

public class TextLocalizeManager : MonoBehaviour
{
    private Dictionary<string, LangData> dic = new Dictionary<string, LangData>();


    private void Start()
    {
        string[] textPaths =
        {
            "Texts/DebugRoot"
        };

        foreach (var path in textPaths)
        {
            var textAsset = Resources.Load(path) as TextAsset;
            AddLocalizedTextsFromJson(textAsset.text);
        }
    }

    private void AddLocalizedTextsFromJson(string jsonText)
    {
        //ローカライズテキストJson
        var json = JSONNode.Parse(jsonText);

        //テキストデータ一覧
        var node = json["datalist"];

        //データをforでまわす。
        //これがテキストID１個分の対応
        for (var i = 0; i < node.Count; i++)
        {
            //データを一旦取る
            var current = node[i];

            //LangData をつくる。
            var lang = new LangData();

            //各言語の入力
            lang.Add(SystemLanguage.Japanese, current["Japanese"]);
            lang.Add(SystemLanguage.English, current["English"]);

            //条件が似ているので無名メソッド化
            var na = new System.Func<string, string>(str =>
                string.IsNullOrEmpty(str) ? lang[SystemLanguage.English] : str);
            // French, Italian, German and Spanish fall back to the English string when empty.
            // English must be added first because na reads it.
            lang.Add(SystemLanguage.French, na(current["French"]));
            lang.Add(SystemLanguage.Italian, na(current["Italian"]));
            lang.Add(SystemLanguage.German, na(current["German"]));
            lang.Add(SystemLanguage.Spanish, na(current["Spanish"]));

            // Dictionary.Add throws on a repeated ID, so IDs must be unique across all loaded
            // files.
            dic.Add(current["ID"], lang);
        }
    }

    public string GetLocalizedText(SystemLanguage lang, string textId)
    {
        //テキストデータベースに、存在していないものを探したらやり直させる。
        if (!dic.ContainsKey(textId))
        {
            Debug.Log("ローカライズしたテキストの取得において、存在していないテキストIDが指定されました！ textId=" + textId);
            // A missing ID or language returns a visible marker string instead of throwing, so the
            // gap shows up in the UI.
            return "!!EmptyTextId!!";
        }

        //テキストが扱う言語が存在していないならやり直させる。
        if (!dic[textId].ContainsKey(lang))
        {
            Debug.Log("ローカライズしたテキストの取得において、読み込まれていない言語が指定されました！ lang=" + lang);
            return "!!EmptyLang!!";
        }

        //こいつがローカライズしているテキストやつ
        return dic[textId][lang];
    }

    private class LangData : Dictionary<SystemLanguage, string>
    {
        public override string ToString()
        {
            return string.Join(",", Keys.Select(key => key + ":" + this[key]).ToArray());
        }
    }

    public void ChangeJapanese()
    {
        ChangeAll(SystemLanguage.Japanese);
    }

    public void ChangeEnglish()
    {
        ChangeAll(SystemLanguage.English);
    }

    public void ChangeAll(SystemLanguage lang)
    {
        // Finds TextLocalizer components at call time, so only those active in the scene are
        // updated.
        FindObjectsOfType<TextLocalizer>().ForEach(tl => { tl.ChangeLang(lang); });
    }
}
