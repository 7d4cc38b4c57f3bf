/*
 * Pools the card objects shown in one trigger zone and prepares a pooled card for a given
 * CardInfo. Awake builds four hidden instances under the parent. InstantiateTriggerCard reuses the
 * first instance whose IsActiveObject is false, or creates another, then fills its data and its
 * face or back sprite, makes it the last sibling and activates it. Hiding a card elsewhere with
 * ObjectActivateChange(false) returns it to the pool. A dictionary keeps one image subscription
 * per card, so a reused card can cancel the load started for its previous use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;
using UniRx;
using General;
using static General.BattleData;
using Battle;

namespace Battle
{
    public class TriggerZoneCardInstantiateController : MonoBehaviour
    {
        //インスタンスを入れておく親
        [SerializeField]
        private GameObject parent;
        public GameObject Parent { get { return parent; } }
    
        //生成するプレハブ
        [SerializeField]
        private GameObject prefab;
    
        List<TriggerZoneCardController> m_Objects = new List<TriggerZoneCardController>();
        /// <summary>
        /// Every instance this pool created, active or hidden, in creation order.
        /// </summary>
        public List<TriggerZoneCardController> Objects { get { return m_Objects; } }

        // Pending card image load for each card, dropped when the card is reused.
        private Dictionary<TriggerZoneCardController, System.IDisposable> m_ImageLoads = new Dictionary<TriggerZoneCardController, System.IDisposable>();
    
        public void Awake()
        {
            //生成する
            int lp = 4;//トリガーゾーンのカード数
            // Instances made here are hidden at once, so the first four InstantiateTriggerCard
            // calls reuse them without calling Instantiate.
            for (int i = 0; i < lp; i++)
            {
                TriggerZoneCardController efec = Create();
    
                //親に登録しておく
                if (parent != null)
                {
                    efec.gameObject.transform.SetParent(parent.transform, false);
                }
    
                //オブジェクトを非表示にしておく
                efec.ObjectActivateChange(false);
            }
        }
    
        //新しいインスタンスを生成する
        private TriggerZoneCardController Create()
        {
            //インスタンス生成
            GameObject ins = Instantiate(prefab) as GameObject;
            //コンポーネント取得
            TriggerZoneCardController efec = ins.GetComponent<TriggerZoneCardController>();
            //リストに登録
            m_Objects.Add(efec);
    
            return efec;
        }
    
        public TriggerZoneCardController InstantiateTriggerCard(CardInfo cardInfo, bool visible)
        {
            //非表示状態であるTriggerZoneCardControllerを取得
            TriggerZoneCardController card = null;
            // Linear scan for the first hidden instance; the order follows creation, not zone
            // slot.
            for (int i = 0; i < m_Objects.Count; i++)
            {
                if (m_Objects[i].IsActiveObject == false)
                {
                    card = m_Objects[i];
                    break;
                }
            }
    
            //見つけられなければインスタンスを生成する
            if (card == null)
            {
                if (prefab != null)
                {
                    card = Create();
                }
                else
                {
                    Debug.LogWarning("prefab is not registered");
                }
            }
    
            // SetVisible only stores the flag in the view; the parameter panels change when the
            // zone later calls SetViewType.
            card.SetCardInfo(cardInfo);
            card.SetVisible(visible);

            System.IDisposable pendingLoad;
            // This cancel runs before the category switch, so even a monster card never receives a
            // late sprite from the card's previous trigger use.
            if (m_ImageLoads.TryGetValue(card, out pendingLoad))
            {
                pendingLoad.Dispose();
                m_ImageLoads.Remove(card);
            }

            switch (cardInfo.BaseCardInfo.Category)
            {
                case CardCategory.Monster:
                case CardCategory.EvoMonster:
                // Monster and EvoMonster cards always show the color's card back, whatever visible
                // says.
                card.GetComponent<Image>().sprite = CommonDataManager.Instance.GetCardBackSprite(cardInfo.BaseCardInfo.Color);
                card.GetComponent<CardImageChange>().SetActive(false);
                break;
                case CardCategory.Trigger:
                case CardCategory.Intercept:
                if (visible)
                {
                    // The sprite may arrive later; the subscription is dropped when this card is
                    // reused, so a reused card gets no late sprite.
                    m_ImageLoads[card] = CardResourcesManager.Instance.GetCardImage(cardInfo.BaseCardInfo).Subscribe(sprite => {
                        card.GetComponent<Image>().sprite = sprite;
                    }).AddTo(this);

                    // The card face is set up only for visible cards; hidden ones get the back
                    // sprite below.
                    card.GetComponent<CardImageChange>().Initialize(cardInfo);
                    card.GetComponent<CardImageChange>().SetActive(true);
                }
                else
                {
                    card.GetComponent<Image>().sprite = CommonDataManager.Instance.GetCardBackSprite(cardInfo.BaseCardInfo.Color);
                    card.GetComponent<CardImageChange>().SetActive(false);
                }
                break;
                default :
                // Other categories leave the Image and CardImageChange as the previous use left
                // them.
                Debug.Log("トリガーゾーンに配置できないカードカテゴリーが指定されました category="+cardInfo.BaseCardInfo.Category);
                break;
            }
    
            //トランスフォームする
            //ローカル補正
            if (parent != null)
            {
                // SetParent with false keeps the card's local values rather than its world
                // position. The move to the last sibling that follows makes TriggerZoneCards list
                // this card last, so AlignCards gives it the highest slot.
                card.transform.SetParent(parent.transform, false);
            }

            //親の子階層を最後にする
            card.transform.SetSiblingIndex(card.transform.parent.childCount - 1);
    
            //表示状態にする
            card.ObjectActivateChange(true);
    
            return card;
        }
    }
}
