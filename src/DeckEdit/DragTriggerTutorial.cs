/*
 * Turns a press on a tutorial card into a one-time drag start once the pointer has moved far
 * enough sideways. Initialize stores the card id, lets the subclass wire its events through
 * RegisterRelation, then subscribes a per-frame check. OnPointerDown sets isDragging, records the
 * start position and clears isDragStarted. On a later frame, once the X distance passes
 * dragBeginLength, the subclass's SetupDragStart runs once for that press. OnPointerUp, and
 * OnEventDragEnd through it, clears the flag and shows the object again; OnDestroy undoes the
 * wiring through UnRegisterRelation.
 */
using DeckEdit;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DeckEdit
{
    /// <summary>
    /// デッキ編集（またはそれ以外の）シーンでドラッグ操作（デッキ編集であれば所持カードのドラッグを開始する操作）
    /// ができるチュートリアルを管理する
    /// </summary>
    public abstract class DragTriggerTutorial : LongPressButton
    {
        #region field

        /// <summary>ドラッグ中かどうか</summary>
        protected bool isDragging = false;

        /// <summary>ドラッグ開始しているかどうか</summary>
        protected bool isDragStarted = false;

        /// <summary>ドラッグを開始するまでの遊びのX軸の距離。</summary>
        [SerializeField, Tooltip("ドラッグを開始するまでの遊びのX軸の距離。")]
        protected int dragBeginLength = 50;

        /// <summary>チュートリアル用のカードid</summary>
        [SerializeField]
        protected int m_CardIdArt = 2;

        #endregion

        #region Abstract Functions

        /// <summary>
        /// Called by Initialize before the per-frame check is subscribed, and paired with
        /// UnRegisterRelation in OnDestroy.
        /// </summary>
        protected abstract void RegisterRelation();

        protected abstract void UnRegisterRelation();

        /// <summary>
        /// Runs at most once per press, when the sideways distance first passes dragBeginLength.
        /// </summary>
        protected abstract void SetupDragStart();

        protected abstract void OnEventDragStart(CardID cardID);

        #endregion

        #region Override

        /// <summary>
        /// カードをタップしていたら、ドラッグフラグを立てる。
        /// ドラッグフラグが立っていてなおかつまだドラッグされていないなら、
        /// 規定の距離まで動いた際に動作開始するように設定する。
        /// </summary>
        /// <param name="cardIdArt">CardIdArt</param>
        public virtual IEnumerator Initialize(int cardIdArt)
        {
            // Replaces the serialized default, so SetupDragStart in a subclass uses the id passed
            // in by the caller.
            m_CardIdArt = cardIdArt;
            RegisterRelation();

            // カードをドラッグ中にドラッグ開始可能な位置まで移動したらドラッグを開始するように設定
            this.UpdateAsObservable()
                .Where(_ => isDragging && !isDragStarted)
                .Where(_ => System.Math.Abs(beginPointerDownPos.x - InputUtility.GetInputPos().x) > dragBeginLength)
                .Subscribe(_ =>
                {
                    // Example with dragBeginLength 50 and a press at x=100: x=150 gives 50 and
                    // does not fire, while x=151 gives 51 and fires.
                    SetupDragStart();
                    // Setting this after SetupDragStart makes the first Where filter block repeats
                    // until the next OnPointerDown clears it.
                    isDragStarted = true;
                })
                .AddTo(this);
            // Finishes at once; AddTo(this) keeps the per-frame subscription alive until this
            // component is destroyed.
            yield break;
        }

        private void OnDestroy()
        {
            UnRegisterRelation();
        }

        /// <summary>
        /// ドラッグ修正のため、OnDragを空で上書きしている。
        /// </summary>
        public override void OnDrag(Vector2 position)
        {

        }

        /// <summary>
        /// カードの操作を終了した際に、ドラッグ中フラグを折り、オブジェクトを表示します。
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            isDragging = false;
            // Shows the object again, because the possession-card subclass hides it in
            // SetupDragStart.
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// カードを操作した際に、押下フラグを立てます。
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            isDragging = true;
            // Recorded before the per-frame check can run, so each press measures its distance
            // from its own start point.
            beginPointerDownPos = eventData.position;
            isDragStarted = false;
            base.OnPointerDown(eventData);
        }

        #endregion

        #region Common Event

        /// <summary>
        /// ドラッグ終了イベントが発生した場合に、カードの操作を終了させる
        /// </summary>
        protected virtual void OnEventDragEnd()
        {
            // Passes null, so any override of OnPointerUp reached through this path must not read
            // eventData.
            OnPointerUp(null);
        }

        #endregion

    }
}
