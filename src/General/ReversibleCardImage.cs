/*
 * Shows a card's front art or one of two back sprites on its Image, chosen by IsFront and
 * IsBackColorNone. Awake hides the image until initialization loads the front sprite and both the
 * colorless and the card-colored backs. ToFront and ToBack then flip the side and redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;

namespace General
{
    /// <summary>
    /// カード画像表裏切り替え
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class ReversibleCardImage : CardBase
    {
        /// <summary>
        /// Read only in UpdateSprite, so changing it takes effect at the next flip or
        /// initialization.
        /// </summary>
        public bool IsBackColorNone = true;

        /// <summary>
        /// Gets a value indicating whether this instance is front.
        /// </summary>
        /// <value><c>true</c> if this instance is front; otherwise, <c>false</c>.</value>
        public bool IsFront { get; private set; }

        private Image image;
        private Sprite frontSprite;
        private Sprite backNoneColorSprite;
        private Sprite backColorSprite;

        private void Awake ()
        {
            image = GetComponent<Image>();
            image.enabled = false;
        }

        protected override void OnInitialize ()
        {
            // LoadTexture returns null for a missing texture, leaving the face-up image without a
            // sprite.
            frontSprite = CardTextureLoader.LoadTexture(CardInfo);
            backNoneColorSprite = SingletonMonoBehaviour<CommonDataManager>.Instance.GetCardBackSprite(CardColor.Colorless);
            backColorSprite = SingletonMonoBehaviour<CommonDataManager>.Instance.GetCardBackSprite(CardInfo.Color);
            UpdateSprite();
        }

        private void UpdateSprite ()
        {
            image.enabled = true;

            // IsFront starts false, so a freshly initialized card shows its back.
            if (IsFront)
            {
                image.sprite = frontSprite;
            }
            else if (IsBackColorNone)
            {
                image.sprite = backNoneColorSprite;
            }
            else
            {
                image.sprite = backColorSprite;
            }
        }

        public void ToBack ()
        {
            IsFront = false;
            UpdateSprite();
        }

        public void ToFront ()
        {
            IsFront = true;
            UpdateSprite();
        }
    }
}
