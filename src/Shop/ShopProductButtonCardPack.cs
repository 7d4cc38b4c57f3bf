/*
 * Card-pack product button that loads its own art and routes clicks through its parent list.
 * OnInitialize replaces the default click binding with OnClick, finds the child Image and the
 * parent ShopListBase, stores the callback and loads the sell-type icon when the item has one. It
 * then loads the normal and pressed banner sprites and a material for the pack, and waits until
 * all three loads have ended. A click asks the list to select this button. The list then calls
 * OnStateChange to switch between the pressed and normal sprite and OnSelect to run the stored
 * callback, while AnimationUpdate sets the fade animation's position.
 */
using System;

namespace Shop
{
    using System.Collections;
    using System.Collections.Generic;
    using Alralin.Modules.Managers;
    using Alralin.Modules.Data.interfaces;
    using General;
    using UniRx;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// カード商品ボタン
    /// </summary>
    public class ShopProductButtonCardPack : ShopProductButtonBase
    {
        [UnityEngine.Tooltip("売り方アイコン")]
        [SerializeField]
        private Image m_SellTypeIcon;

        private ShopListBase m_List;
        private UnityEngine.Events.UnityAction<ShopDefine.Item> m_CallBack;

        private Image m_Image;
        private Animator m_Anim;
        /// <summary>
        /// Banner sprites keyed by pressed state: false holds the normal sprite and true the
        /// pressed one; a failed load stores null.
        /// </summary>
        private Dictionary<bool, Sprite> m_BannerImages = new Dictionary<bool, Sprite>();

        private static readonly int AnimHash = Animator.StringToHash("ProductButton_fade");
        private static readonly string ObjPath_Image = "Image";

        public void AnimationUpdate(float value)
        {
            // Plays the fade state at normalized time value on layer 0, so 0 is the start of the
            // clip and 1 its end.
            m_Anim.Play(AnimHash, 0, value);
        }

        /// <summary>
        /// 継承側初期化
        /// </summary>
        protected override IEnumerator OnInitialize(UnityEngine.Events.UnityAction<ShopDefine.Item> callBack)
        {
            m_Anim = GetComponent<Animator>();

            Button button = GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            // Clicks go through OnClick so that the parent list decides the selection, rather than
            // the callback firing directly.
            button.onClick.AddListener(OnClick);

            m_Image = transform.FindChild(ObjPath_Image).GetComponent<Image>();
            // Found once here, so the button must already be under a ShopListBase when
            // initialized; otherwise m_List stays null and clicks do nothing.
            m_List = GetComponentInParent<ShopListBase>();
            m_CallBack = callBack;

            var visibleSellTypeIcon = (m_ItemInfo.SellType == ShopDefine.SellType.None) ? false : true;
            m_SellTypeIcon.gameObject.SetActive(visibleSellTypeIcon);
            if (visibleSellTypeIcon)
            {
                var spriteName = string.Format(ShopDefine.TEXTURE_SELL_TYPE_ICON,(int)m_ItemInfo.SellType);

                yield return TextureAtlasManager.Instance.LoadSpriteAsObservable (ShopDefine.TEXTURE_ATLAS_PATH, spriteName)
                    .Subscribe(sp => 
                    { 
                        m_SellTypeIcon.sprite = sp;
                           
                    }).AddTo(this);
            }

            //パック情報
            IPack packInfo = StaticDataManager.Instance.GetPack(m_ItemInfo.PackId);
            // Without pack data the banners are not loaded and m_BannerImages stays empty, which
            // OnStateChange checks for.
            if (packInfo == null)
            {
                Debug.Log("[E]パック情報を取得できませんでした。 PackId:" + m_ItemInfo.PackId);
                yield break;
            }

            var bannerPath = string.Format(ShopDefine.TEXTURE_ATLAS_BUNNER_PATH, packInfo.IconId);
            Material mat = null;
            bool matLoaded = false;
            // The three loads start together, and each success or failure callback records a
            // result so the loop below can tell when all have ended.
            TextureAtlasManager.Instance.LoadSpriteAsObservable(bannerPath, "normal")
                .StartAsCoroutine(sp => { m_BannerImages.Add(false, sp); }, ex => { m_BannerImages.Add(false, null); });
            TextureAtlasManager.Instance.LoadSpriteAsObservable(bannerPath, "press")
                .StartAsCoroutine(sp => { m_BannerImages.Add(true, sp); }, ex => { m_BannerImages.Add(true, null); });
            MaterialLoadManager.Instance.LoadResourceAsObservable(bannerPath)
                .StartAsCoroutine(_mat => { mat = _mat; matLoaded = true; }, ex => { matLoaded = true; });

            // Both banner sprites (normal and pressed) and the material must arrive or fail; a
            // failed load leaves its entry null.
            while (m_BannerImages.Count < 2 || !matLoaded)
            {
                yield return null;
            }
            // When the material load failed, mat is still null and is assigned as is.
            m_Image.material = mat;
        }

        /// <summary>
        /// クリック時
        /// </summary>
        public override void OnClick()
        {
            if (m_List != null)
            {
                m_List.OnSelect(this);
            }
        }

        /// <summary>
        /// 選択した時
        /// </summary>
        public override void OnSelect()
        {
            if (m_CallBack != null)
                m_CallBack(m_ItemInfo);
        }

        /// <summary>
        /// ステート変更時
        /// </summary>
        /// <param name="value">
        /// value = false ; ボタン非押下ステート。
        /// value = true ; ボタン押下ステート。
        /// </param>
        public override void OnStateChange(bool value)
        {
            // The empty check covers a button whose banners were never loaded; once loading
            // finishes, both keys exist.
            if (m_BannerImages.Count > 0)
                m_Image.sprite = m_BannerImages[value];
            // A pressed (selected) button stops receiving raycasts, so it can't be clicked again
            // while it stays selected.
            m_Image.raycastTarget = !value;
        }
    }
}
