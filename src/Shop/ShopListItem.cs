/*
 * Fills one product tile. It shows the sell-type icon when the product has a sell type and shows
 * the bought mark only for bought story products. It then loads the pack's prefab by its icon id
 * and places an instance under the pack node. ShopList wires the tile's click through ItemButton.
 */
using Alralin.Modules.Data.Enums;
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections;
using System.Collections.Generic;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    public class ShopListItem : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("パックオブジェクトノード")]
        private GameObject m_packObjNode = null;

        [SerializeField]
        [Tooltip("売り方アイコン")]
        private Image m_sellTypeIcon = null;

        [SerializeField]
        [Tooltip("購入済みアイコン")]
        private Image m_buyIcon = null;

        [SerializeField]
        [Tooltip("アイテムボタン")]
        private Button m_btnNode = null;

        private ShopDefine.Item m_itemInfo;

        public IEnumerator Initialize(ShopDefine.Item i_itemParam, ProductCategory i_category)
        {
            this.m_itemInfo = i_itemParam;

            //売り方アイコンを更新
            bool visibleSellTypeIcon = m_itemInfo.SellType == ShopDefine.SellType.None ? false : true;
            this.m_sellTypeIcon.gameObject.SetActive(visibleSellTypeIcon);
            if (visibleSellTypeIcon)
            {
                var spriteName = string.Format(ShopDefine.TEXTURE_SELL_TYPE_ICON, (int)this.m_itemInfo.SellType);
                yield return General.TextureAtlasManager.Instance.SetSprite(ShopDefine.TEXTURE_ATLAS_PATH, spriteName, sp =>
                {
                    this.m_sellTypeIcon.sprite = sp;
                });
            }

            // The bought mark applies only to Story; other categories hide it.
            if (i_category == ProductCategory.Story)
            {
                this.m_buyIcon.gameObject.SetActive(m_itemInfo.IsBuy);
            }
            else
            {
                this.m_buyIcon.gameObject.SetActive(false);
            }

            var packInfo = Alralin.Modules.Managers.StaticDataManager.Instance.GetPack(m_itemInfo.PackId);
            // Without pack data the tile keeps its icons but gets no pack object.
            if (packInfo == null)
            {
                Debug.Log("[E]パック情報を取得できませんでした。 PackId:" + m_itemInfo.PackId);
                yield break;
            }
            var iconId = packInfo.IconId;
            // The load runs apart from this coroutine, which returns without waiting; AddTo(this)
            // disposes the subscription when this tile's GameObject is destroyed.
            Observable.FromCoroutine(() => General.PackPrefabLoader.LoadAsyncPack(iconId, packObj =>
             {
                 // アイコンオブジェクトを作成
                 UnityEx.CreateAddChild(this.m_packObjNode, packObj);
             })).Subscribe().AddTo(this);
        }

        /// <summary>
        /// Exposed so ShopList can replace the click handlers when it sets up or reuses this tile.
        /// </summary>
        public Button ItemButton
        {
            get { return m_btnNode; }
            set { m_btnNode = value; }
        }
    }
}
