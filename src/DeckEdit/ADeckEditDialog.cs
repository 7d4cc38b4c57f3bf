/*
 * Holds the shared base for deck-edit dialogs and the data classes that describe one. The base
 * class has a text line, Yes, No and Close buttons, and an EventOnEnd callback. The data classes
 * carry the message, callback and type, and for input dialogs also starting text and a character
 * limit. Awake wires the buttons once. After that, Initialize sets Type, text and callback, and
 * the buttons show or hide by themselves as Type changes. Subclasses supply Open and both Close
 * overloads, and every button answer is routed through Close(bool).
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace DeckEdit
{
    /// <summary>
    /// デッキ編集 ダイアログの基底クラス
    /// </summary>
    public abstract class ADeckEditDialog : MonoBehaviour
    {
        /// <summary>
        /// 表示タイプ
        /// </summary>
        public enum TYPE
        {
            /// <summary>
            /// YES_NO shows Yes and No and hides Close; CLOSE shows only Close.
            /// </summary>
            YES_NO,
            CLOSE,

            /// <summary>
            /// NUM matches neither visibility check, so with it set all three buttons are hidden.
            /// </summary>
            NUM,
        }

        /// <summary>
        /// The observers in RegisterEvent poll Type every frame, so assigning it is enough to
        /// change which buttons show; no refresh call is needed.
        /// </summary>
        protected TYPE Type { get; set; }
        /// <summary>
        /// 表示文
        /// </summary>
        public Text m_Text;
        /// <summary>
        /// Yes ボタン（デフォルト）
        /// </summary>
        public Button m_BtnYes;
        /// <summary>
        /// No ボタン（検討中）
        /// </summary>
        public Button m_BtnNo;
        /// <summary>
        /// Close ボタン
        /// </summary>
        public Button m_BtnClose;
        /// <summary>
        /// ダイアログ終了時のイベント
        /// </summary>
        public System.Action<bool> EventOnEnd;

        /// <summary>
        /// The buttons are wired only here, so a subclass that overrides Awake must call base.Awake
        /// or no button responds.
        /// </summary>
        protected virtual void Awake()
        {
            RegisterEvent();
        }

        /// <summary>
        /// ボタンのイベント登録
        /// </summary>
        protected virtual void RegisterEvent()
        {
            // Click handlers do nothing until EventOnEnd is set, normally by Initialize.
            m_BtnYes.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    if (EventOnEnd != null) Close(true);
                })
                .AddTo(this);
            // ObserveEveryValueChanged checks Type each frame and emits when it changes, including
            // once for the starting value; AddTo ends each subscription with this component.
            m_BtnYes.ObserveEveryValueChanged(_ => Type)
                .Subscribe(type =>
                {
                    m_BtnYes.gameObject.SetActive(type == TYPE.YES_NO);
                })
                .AddTo(this);
            m_BtnNo.OnClickAsObservable()
                .Subscribe(_ => 
                {
                    // No and Close both report false, so the callback cannot tell them apart.
                    if (EventOnEnd != null) Close(false);
                })
                .AddTo(this);
            m_BtnNo.ObserveEveryValueChanged(_ => Type)
                .Subscribe(type =>
                {
                    m_BtnNo.gameObject.SetActive(type == TYPE.YES_NO);
                })
                .AddTo(this);
            m_BtnClose.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    if (EventOnEnd != null) Close(false);
                })
                .AddTo(this);
            m_BtnClose.ObserveEveryValueChanged(_ => Type)
                .Subscribe(type =>
                {
                    m_BtnClose.gameObject.SetActive(type == TYPE.CLOSE);
                })
                .AddTo(this);
        }

        public DeckEditDialogInfo DeckEditDialogInfo { get; set; }

        /// <summary>
        /// 初期化処理
        /// Text に文章を挿入し、EventOnEnd に指定された関数を登録する
        /// </summary>
        /// <param name="str">セットする文字列</param>
        /// <param name="_event">返答後に発火する関数(第一引数は返答内容)</param>
        /// <param name="type">ダイアログのタイプ（デフォルト=YES_NO）</param>
        public virtual void Initialize (string str, Action<bool> _event, TYPE type = TYPE.YES_NO)
        {
            // The button change happens on the observers' next check, not during this call.
            Type = type;
            m_Text.text = str;
            // This replaces any earlier callback rather than adding to it; passing null makes the
            // buttons inert.
            EventOnEnd = _event;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="info"></param>
        public abstract void Initialize(DeckEditDialogInfo info);
        /// <summary>
        /// 開く処理
        /// </summary>
        public abstract void Open();
        /// <summary>
        /// 閉じる処理
        /// </summary>
        public abstract void Close(bool isSuccess);
        /// <summary>
        /// 閉じる処理
        /// </summary>
        public abstract void Close();

    }

    /// <summary>
    /// ADeckEditDialog の情報を保持しておくクラス
    /// </summary>
    [Serializable]
    public class DeckEditDialogInfo
    {
        public DeckEditDialogInfo(string message, Action<bool> eventOnEnd, ADeckEditDialog.TYPE type)
        {
            Message = message;
            EventOnEnd = eventOnEnd;
            Type = type;
        }

        public string Message { get; set; }
        public Action<bool> EventOnEnd { get; set; }
        public ADeckEditDialog.TYPE Type { get; set; }
    }

    /// <summary>
    /// ADeckEditDialog の情報を保持しておくクラス - InputField用
    /// </summary>
    [Serializable]
    public class DeckEditDialogInputInfo : DeckEditDialogInfo
    {
        public DeckEditDialogInputInfo(string message, Action<bool> eventOnEnd, ADeckEditDialog.TYPE type, string inputFiledObject = null, int characterLimit = 0) : base(message, eventOnEnd, type)
        {
            // A null starting text is stored as string.Empty, so InputFieldString is not null
            // right after construction.
            InputFieldString = (inputFiledObject == null) ? string.Empty : inputFiledObject;
            // The limit is stored as given, with no range check; the default is 0.
            InputCharacterLimit = characterLimit;
        }

        public string InputFieldString { get; set; }
        public int InputCharacterLimit { get; set; }
    }
}
