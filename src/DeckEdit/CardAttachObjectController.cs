/*
 * Manages overlay objects layered on a card, such as foil, rarity, gold, in-deck and add-to-deck
 * markers, each identified by an ATTACH_TYPE. Overlays are created on first use from the prefabs
 * listed in m_AttachObjInfos, cached in a dictionary and afterwards only shown or hidden, never
 * destroyed here. Initialize stores the card id and deck-edit flag, hides the foil, rarity and
 * gold overlays, then decides afresh which to show, so one controller can be reused for another
 * card. The Event methods later refresh deck-related overlays from the stored values, so
 * SetParameter or Initialize must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using General;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Data.interfaces;
using System.Linq;

namespace DeckEdit
{
    /// <summary>
    /// Inspector entry pairing an overlay type with the prefab instantiated for it.
    /// </summary>
    [System.Serializable]
    public class AttachObjInfo
    {
        public ATTACH_TYPE m_Type;
        public GameObject m_Prefab;
    }

    [RequireComponent(typeof(RectTransform))]
    public class CardAttachObjectController : MonoBehaviour
    {
        public List<AttachObjInfo> m_AttachObjInfos;
        /// <summary>
        /// Overlays already instantiated, one per type; entries stay after hiding so later shows
        /// reuse the same object.
        /// </summary>
        private Dictionary<ATTACH_TYPE, GameObject> m_DicAttachedObjs = new Dictionary<ATTACH_TYPE, GameObject>();

        /// <summary>
        /// Maps rarity overlays to card rarities; only R, SR and VR have an overlay, so other
        /// rarities show none.
        /// </summary>
        private static readonly Dictionary<ATTACH_TYPE, CardRarity> DIC_RARITY_TYPES = new Dictionary<ATTACH_TYPE, CardRarity>()
        {
            { ATTACH_TYPE.R, CardRarity.R },
            { ATTACH_TYPE.SR, CardRarity.SR },
            { ATTACH_TYPE.VR, CardRarity.VR }
        };
        private static readonly Dictionary<ATTACH_TYPE, CardRarity>.KeyCollection DIC_RARITY_TYPES_KEYS = DIC_RARITY_TYPES.Keys;

        /// <summary>
        /// Maps gold overlays to card categories; its keys are the set of gold types that get
        /// hidden and tinted.
        /// </summary>
        private static readonly Dictionary<ATTACH_TYPE, CardCategory> DIC_CATEGORY_TYPES = new Dictionary<ATTACH_TYPE, CardCategory>()
        {
            { ATTACH_TYPE.GOLD_UNIT, CardCategory.Monster },
            { ATTACH_TYPE.GOLD_INTERCEPT, CardCategory.Intercept },
            { ATTACH_TYPE.GOLD_TRIGGER, CardCategory.Trigger },
        };
        private static readonly Dictionary<ATTACH_TYPE, CardCategory>.KeyCollection DIC_CATEGORY_TYPES_KEYS = DIC_CATEGORY_TYPES.Keys;

        bool IsUseDeckEditParam { get; set; }
        int CardIdArt { get; set; }

        /// <summary>
        /// Only stores values; overlays are not touched until Initialize or an Event method runs.
        /// </summary>
        public void SetParameter(int cardIdArt, bool isUseDeckEditParam = false)
        {
            IsUseDeckEditParam = isUseDeckEditParam;
            CardIdArt = cardIdArt;
        }

        public void Initialize(int cardIdArt, bool isUseDeckEditParam = false)
        {
            SetParameter(cardIdArt, isUseDeckEditParam);
            // The removals run before the checks so overlays from a previous card do not remain
            // when the controller is reused.
            RemoveFoilEffect();
            RemoveAllRarityEffect();
            RemoveAllGoldEffect();
            ChangeFoilRarityEffect(cardIdArt);
            CheckGoldEffect(cardIdArt);
            ChangeAddInDeckEffect(cardIdArt, isUseDeckEditParam);
        }

        public void HideAll()
        {
            var attachedObjs = m_DicAttachedObjs.Keys;
            // Covers only overlays already created; hiding leaves the dictionary unchanged while
            // it is enumerated.
            foreach (var type in attachedObjs)
            {
                AttachObject(type, false);
            }
        }

        public void EventUpdateDeckCount(bool isDoNotAddInDeck)
        {
            // Does nothing outside deck-edit mode, so the in-deck marker and tint follow deck
            // changes only when that flag was set.
            if (IsUseDeckEditParam)
            {
                AttachObject(ATTACH_TYPE.IN_DECK, UserPossessionCardDataManager.Instance.IsInDeck(CardIdArt));
                CheckDoNotAddInDeck(isDoNotAddInDeck);
            }

        }

        protected void CheckDoNotAddInDeck(bool isDoNotAddInDeck)
        {
            if (IsUseDeckEditParam)
            {
                // Selects created overlays whose type is a gold type, then tints each one's Image
                // with the tone-down color for the given flag.
                var attachedObjs = m_DicAttachedObjs.Where(obj => DIC_CATEGORY_TYPES.Any(type => type.Key == obj.Key)).ToList();

                attachedObjs.ForEach((pair) =>
               {
                   if (pair.Equals(new KeyValuePair<ATTACH_TYPE, GameObject>()))
                   {
                       return;
                   }

                   var image = pair.Value.GetComponent<Image>();
                   if (image != null)
                   {
                       image.color = DeckEditHelper.GetToneDownColor(isDoNotAddInDeck);
                   }

               });
            }
        }

        public void EventUpdateAddDeck()
        {
            // The first call creates the add-deck overlay, shown only if the card is in the deck;
            // once it exists, each call just fires the animator's Replay trigger, whatever the
            // deck state.
            GameObject obj = m_DicAttachedObjs.ContainsKey(ATTACH_TYPE.ADD_DECK) ? m_DicAttachedObjs[ATTACH_TYPE.ADD_DECK] : null;
            if (obj == null)
            {
                AttachObject(ATTACH_TYPE.ADD_DECK, UserPossessionCardDataManager.Instance.IsInDeck(CardIdArt));
            }
            else
            {
                var animator = obj.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.SetTrigger("Replay");
                }
            }

        }

        public void UpdateFoilMaterial(bool isMonochrome)
        {
            // Re-initializes the first active foil component among the children with the given
            // flag; without a foil overlay nothing happens.
            CardAttachEffectFoil foil = gameObject.GetComponentInChildren<CardAttachEffectFoil>();
            if (foil != null)
            {
                foil.Initialize(isMonochrome);
            }
        }

        public void RemoveAllRarityEffect()
        {
            // Hides each rarity overlay that exists; types absent from m_AttachObjInfos are
            // skipped by AttachObject.
            DIC_RARITY_TYPES_KEYS.ForEach(key => AttachObject(key, false, false));
        }

        public void RemoveAllGoldEffect()
        {
            DIC_CATEGORY_TYPES_KEYS.ForEach(key => AttachObject(key, false, false));
        }

        /// <summary>
        /// Shows or hides one overlay, ignoring types with no entry in m_AttachObjInfos. When
        /// showing, it instantiates the overlay under this transform on first use, then moves it to
        /// first sibling (drawn behind other children) or last sibling (drawn in front) per
        /// isFirstSibiling; hiding only deactivates it.
        /// </summary>
        void AttachObject(ATTACH_TYPE type, bool isEnable, bool isFirstSibiling = true)
        {
            if (!IsValidType(type))
            {
                return;
            }
            GameObject attachObj = m_DicAttachedObjs.ContainsKey(type) ? m_DicAttachedObjs[type] : null;

            if (isEnable)
            {
                GameObject attachObjPrehab = GetAttachObjPrefab(type);
                if (attachObj == null && attachObjPrehab)
                {
                    attachObj = Instantiate(attachObjPrehab);
                    attachObj.transform.SetParent(gameObject.transform, false);
                    m_DicAttachedObjs.Add(type, attachObj);
                }
                attachObj.SetActive(true);

                if (isFirstSibiling)
                {
                    attachObj.transform.SetAsFirstSibling();
                }
                else
                {
                    attachObj.transform.SetAsLastSibling();
                }
            }
            else
            {
                if (attachObj != null)
                {
                    attachObj.SetActive(false);
                }
            }

        }
        /// <summary>
        /// Returns the prefab of the first entry with a matching type, or null.
        /// </summary>
        GameObject GetAttachObjPrefab(ATTACH_TYPE type)
        {
            for (int i = 0; i < m_AttachObjInfos.Count; i++)
            {
                if (m_AttachObjInfos[i].m_Type == type)
                {

                    return m_AttachObjInfos[i].m_Prefab;
                }
            }
            return null;
        }

        /// <summary>
        /// True when any entry in m_AttachObjInfos has this type, whether or not its prefab is set.
        /// </summary>
        bool IsValidType(ATTACH_TYPE type)
        {
            for (int i = 0; i < m_AttachObjInfos.Count; i++)
            {
                if (m_AttachObjInfos[i].m_Type == type)
                {
                    return true;
                }
            }
            return false;
        }

        void RemoveFoilEffect()
        {
            AttachObject(ATTACH_TYPE.FOIL, false);
        }

        void ChangeAddInDeckEffect(int cardIdArt, bool isUseDeckEditParam)
        {
            if (isUseDeckEditParam)
            {
                AttachObject(ATTACH_TYPE.IN_DECK, UserPossessionCardDataManager.Instance.IsInDeck(cardIdArt));
            }
        }

        void ChangeFoilRarityEffect(int cardIdArt)
        {
            // Foil takes precedence: a foil card gets the foil overlay and no rarity overlay.
            if (UserPossessionCardDataManager.Instance.IsFoil(cardIdArt))
            {
                AttachObject(ATTACH_TYPE.FOIL, true);
                // Runs after the foil overlay is activated, since GetComponentInChildren without
                // arguments finds only active components.
                InitializeFoil(cardIdArt);
            }
            else if (UserPossessionCardDataManager.Instance.IsHave(CardIdArt))
            {
                // Reached only for owned non-foil cards; each rarity key whose value equals the
                // card's rarity is shown, and the three values differ, so at most one matches.
                var card = DeckEditCachedObjectManager.Instance.GetBaseCardInfo(cardIdArt);
                foreach (var key in DIC_RARITY_TYPES_KEYS)
                {
                    if (card.Rarity == DIC_RARITY_TYPES[key])
                    {
                        AttachObject(key, true);
                    }
                }
            }
        }

        void InitializeFoil(int cardIdArt)
        {
            CardAttachEffectFoil foil = gameObject.GetComponentInChildren<CardAttachEffectFoil>();
            if (foil)
            {
                // Passes true when the card is not owned or, in deck-edit mode only, also when
                // IsNotEnoughCurrentInDeck is true.
                if (IsUseDeckEditParam)
                {
                    foil.Initialize(!UserPossessionCardDataManager.Instance.IsHave(cardIdArt) || UserPossessionCardDataManager.Instance.IsNotEnoughCurrentInDeck(CardIdArt));
                }
                else
                {
                    foil.Initialize(!UserPossessionCardDataManager.Instance.IsHave(cardIdArt));
                }
            }
        }
 
        void CheckGoldEffect(int cardIdArt)
        {
            bool IsGold = DeckEditHelper.IsGoldEnabled(cardIdArt);
            if (IsGold)
            {
                ICard _card = DeckEditCachedObjectManager.Instance.GetBaseCardInfo(cardIdArt);
                // Monster and EvoMonster share the unit gold overlay; categories other than these,
                // Intercept and Trigger get no gold overlay.
                if (_card.Category == CardCategory.Monster || _card.Category == CardCategory.EvoMonster)
                {
                    AttachObject(ATTACH_TYPE.GOLD_UNIT, true);
                }
                if (_card.Category == CardCategory.Intercept)
                {
                    AttachObject(ATTACH_TYPE.GOLD_INTERCEPT, true);
                }
                if (_card.Category == CardCategory.Trigger)
                {
                    AttachObject(ATTACH_TYPE.GOLD_TRIGGER, true);
                }
            }

        }

    }
}
