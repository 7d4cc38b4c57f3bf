/*
 * Drives a Button's image from three inspector sprites chosen by a three-value state, and rewrites
 * the button's sprite transitions on every state change. Initialize must run before
 * ChangeSpriteState, since it builds the sprite list and fetches the Button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
    /// <summary>
    /// テクスチャを動的に変更が可能なボタンコンポーネント
    /// 3状態(アクティブ、ノン、イネーブル)まで対応
    /// <see cref="SwapTextureButton"/>
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class SwapTextureButton :MonoBehaviour
    {
        /// <summary>
        /// 状態を取得する場合はこちらの列挙型を使うと管理しやすい
        /// </summary>
        public enum ButtonSpriteState
        {
            /// <summary>
            /// Declaration order must match the sprite list built in Initialize, because the
            /// state's integer value indexes it.
            /// </summary>
            NORMAL,//通常状態
            PRESSED,//ボタンを押してる状態(擬似的なTRIGGER)
            SELECTED,//ボタンを送った状態(擬似的なDiactive状態)
        }

        public Sprite m_SpriteNormal;//通常状態のテクスチャ
        public Sprite m_SpritePressed;//押下状態のテクスチャ
        public Sprite m_SpriteSelected;//選択状態のテクスチャ
        List<Sprite> m_Sprites;

        /// <summary>
        /// ボタンの現在状態
        /// </summary>
        private ButtonSpriteState ButtonState
        {
            get;
            set;
        }

        private Button Button
        {
            get;
            set;
        }

        /// <summary>
        /// テクスチャ置換ボタンの初期設定
        /// </summary>
        /// <param name="defaultState"></param>
        public void Initialize(ButtonSpriteState defaultState =ButtonSpriteState.NORMAL)
        {
            // Holds the sprites assigned at this moment, so fields reassigned later are not picked
            // up until Initialize runs again.
            m_Sprites = new List<Sprite>() { m_SpriteNormal, m_SpritePressed, m_SpriteSelected };
            Button = GetComponent<Button>();

            ButtonState = defaultState;
            ChangeSpriteState(ButtonState);
        }

        /// <summary>
        /// 状態の変更
        /// </summary>
        /// <param name="state"></param>
        public void ChangeSpriteState(ButtonSpriteState state)
        {
            ButtonState = state;
            // Example: SELECTED casts to 2 and selects m_SpriteSelected. The transition set below
            // highlights with the normal sprite only in NORMAL state, and with the pressed sprite
            // in the other states.
            Button.image.sprite = m_Sprites[(int)state];
            
            //使用していない不明状態へは遷移しないように、常に通常か押下状態どちらかに任意に書き換える
            Button.spriteState = new SpriteState
            {
                highlightedSprite = ButtonState == ButtonSpriteState.NORMAL ? m_SpriteNormal : m_SpritePressed,
                pressedSprite = m_SpritePressed,
                disabledSprite = m_SpriteSelected
            };
        }
        
        /// <summary>
        /// 状態を取得する
        /// </summary>
        /// <returns>ButtonSpriteState</returns>
        public ButtonSpriteState GetButtonState()
        {
            return ButtonState;
        }
    }
}
