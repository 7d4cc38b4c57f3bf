using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
    /// <summary>
    /// DeckEditManagerに付随するアイテム（オブジェクトへ）
    /// DeckEditManagerの子要素に入れる
    /// </summary>
    public class DeckEditItemController : MonoBehaviour
    {
        /// <summary>
        /// 編集中のパネルを動かしたい
        /// </summary>
        public GameObject DragManager;

        /// <summary>
        /// カードプールコントローラー
        /// </summary>
        public CardPoolController CardPoolController;

        /// <summary>
        /// 編集中のデッキコントローラー。
        /// </summary>
        public EditingDeckController EditingDeckController;

        /// <summary>
        /// アニメーション用の大部屋
        /// </summary>
        public GameObject RootAnimationObject;

        /// <summary>
        /// フィルタコントローラー
        /// </summary>
        public DeckFilterProcessItemController FilterItemController;

        /// <summary>
        /// ページ切り替えコントローラー
        /// </summary>
        public DeckEditPageChangeController PageChangeController;

        /// <summary>
        /// デッキ画面へボタン
        /// </summary>
        public Button BtnToDeckViewer;

        /// <summary>
        /// セーブボタン
        /// </summary>
        public Button BtnSaveDeck;

        /// <summary>
        /// リサイズボタン
        /// </summary>
        public Button BtnResize;

        /// <summary>
        /// DeckCardInfoPanel
        /// </summary>
        public DeckCardInfoPanel DeckCardInfoPanel;
    }
}
