/*
 * Displays a card that flips between its artwork and a back sprite. Initialize caches three
 * sprites: the front from CardResourcesManager, and the colorless and card-color backs from
 * CommonDataManager. UpdateSprite then picks one of them using IsFront and IsBackColorNone.
 * ToFront and ToBack only set IsFront and redraw, so Initialize must run first for the sprites to
 * exist. IsFront starts false, so a freshly initialized card shows its back.
 */
using Alralin.Modules.StaticData.Types;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// カード画像と反転操作
    /// </summary>
    public class BattleCardImageReversible : MonoBehaviour
    {
        // UI
        Image m_Image;
        CardImageChange m_ImageChange;
        Sprite m_FrontSprite;
        Sprite m_BackNoneColorSprite;
        Sprite m_BackColorSprite;

        public bool IsBackColorNone = true;     // 裏色をデフォルトカラー(colorless)にする

        public bool IsFront { get; private set; }

        private void Awake()
        {
            m_Image = GetComponent<Image>();
            m_ImageChange = GetComponent<CardImageChange>();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="card"></param>
        public void Initialize(CardInfo card)
        {
            if (card != null)
            {
                gameObject.SetActive(true);
                m_ImageChange.Initialize(card);
                try
                {
                    SingletonMonoBehaviour<CardResourcesManager>.Instance.GetCardImage(card.BaseCardInfo).Subscribe(sprite =>
                        {
                            m_FrontSprite = sprite;
                            // The front sprite may arrive after UpdateSprite has already run. It
                            // is written to the image only while the card is face up; otherwise it
                            // is just cached for the next ToFront.
                            if (IsFront)
                            {
                                m_Image.sprite = m_FrontSprite;
                            }
                        }).AddTo(this);
                }
                catch
                {
                    // If requesting the front image throws, the colorless back is cached as the
                    // front, so a face-up card still has a sprite to show.
                    m_FrontSprite = CommonDataManager.Instance.GetCardBackSprite(CardColor.Colorless);
                    if (IsFront)
                    {
                        m_Image.sprite = CommonDataManager.Instance.GetCardBackSprite(CardColor.Colorless);
                    }
                }

                m_BackNoneColorSprite = CommonDataManager.Instance.GetCardBackSprite(CardColor.Colorless);      // 無色カラーは無条件で存在する
                m_BackColorSprite = CommonDataManager.Instance.GetCardBackSprite(card.BaseCardInfo.Color);

                UpdateSprite();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void UpdateSprite()
        {
            m_Image.enabled = true;

            if (IsFront)
            {
                m_Image.sprite = m_FrontSprite;
            }
            else
            {
                // With IsBackColorNone at its default of true, the back is colorless; the card's
                // own color back is used only when the flag is set to false.
                if (IsBackColorNone)
                {
                    m_Image.sprite = m_BackNoneColorSprite;
                }
                else
                {
                    m_Image.sprite = m_BackColorSprite;
                }
            }
        }

        /// <summary>
        /// 裏へ反転
        /// </summary>
        public void ToBack()
        {
            IsFront = false;
            UpdateSprite();
        }

        /// <summary>
        /// 表へ反転
        /// </summary>
        public void ToFront()
        {
            IsFront = true;
            UpdateSprite();
        }
    }
}
