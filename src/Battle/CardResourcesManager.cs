/*
 * Loads and caches images for cards, keyed by card id: card-face sprites, unit textures, and VR or
 * PR ability sprites with their masks. Init builds six cache objects, and each is given a naming
 * rule that rewrites the card's TextureFileName. A cache loads a card's image through its loader
 * and returns the stored result on later requests. The two Load*Images coroutines remove
 * duplicates from a card list and fill a cache in batches of up to three concurrent loads, then
 * invoke the caller's callback. Init must run before any getter or preload, because the cache
 * fields stay null until then.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Alralin;
using General;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Types;

namespace Battle
{
    /// <summary>
    /// カード画像を保持するクラス
    /// </summary>
    public class CardResourcesManager : SingletonMonoBehaviour<CardResourcesManager>
    {
        /// <summary>
        /// Each cache gets its own naming function. The sprite caches also get a folder and the
        /// kdm_te_ prefix, and the unit texture cache gets the prefix.
        /// </summary>
        protected override void Init()
        {
            m_CardImage = new CardResources(GetCardImageName);
            m_UnitImage = new CardResourcesTexture("Textures/Units/Cards", "kdm_te_", GetUnitImageName);
            m_UnitAbilityImageVR = new CardResourcesSprite("Textures/Units/CardsVR", "kdm_te_", GetVRUnitAbilityImageName);
            m_UnitAbilityImageMaskVR = new CardResourcesSprite("Textures/Units/CardsVR", "kdm_te_", GetVRUnitAbilityImageMaskName);
            m_UnitAbilityImagePR = new CardResourcesSprite("Textures/Units/CardsPR", "kdm_te_", GetPRUnitAbilityImageName);
            m_UnitAbilityImageMaskPR = new CardResourcesSprite("Textures/Units/CardsPR", "kdm_te_", GetPRUnitAbilityImageMaskName);
        }

        /// <summary>
        /// プレイヤーのキャッシュを作成
        /// </summary>
        /// <param name="list"></param>
        public IEnumerator LoadCardImages(List<ICard> list, UnityAction callBack)
        {
            // リスト化
            List<ICard> useList = new List<ICard>();
            // Drops repeated entries by ICard equality through List.Contains and keeps the order
            // in which cards were first seen, while the caches themselves key on CardId.
            for (int i = 0; i < list.Count; i++)
            {
                if (!useList.Contains(list[i]))
                {
                    useList.Add(list[i]);
                }
            }

            // カード画像のプリロード.
            for (int i = 0; i < useList.Count; i = i + 3)
            {
                // Walks the list three cards at a time. With 7 cards, i=0 and i=3 merge three
                // loads each, and at i=6 only the last card remains, so it loads alone. With 5
                // cards, i=3 equals Count minus 2, so the final two are merged. An empty list
                // skips the loop entirely.
                if (i == useList.Count - 1)
                {
                    yield return GetCardImage(useList[i]).StartAsCoroutine();
                }
                else if (i == useList.Count - 2)
                {
                    // Observable.Merge subscribes to the loads together, and StartAsCoroutine
                    // makes the yield wait until every merged load has completed before the next
                    // batch starts.
                    yield return Observable.Merge(
                        GetCardImage(useList[i]),
                        GetCardImage(useList[i + 1])).StartAsCoroutine(); // 2つずつ非同期ロード.
                }
                else
                {
                    yield return Observable.Merge(
                        GetCardImage(useList[i]),
                        GetCardImage(useList[i + 1]),
                        GetCardImage(useList[i + 2])).StartAsCoroutine(); // 3つずつ非同期ロード.
                }
            }

            // The callback runs after every batch has finished, and it still runs when the list is
            // empty.
            callBack.Invoke();
            yield break;
        }

        public IEnumerator LoadUnitImages(List<ICard> list, UnityAction callBack)
        {
            // リスト化
            List<ICard> useList = new List<ICard>();
            for (int i = 0; i < list.Count; i++)
            {
                if (!useList.Contains( list[i] ))
                {
                    // Only Monster, EvoMonster and Virus cards are kept, so cards of other
                    // categories never reach the unit texture cache.
                    if (list[i].Category == CardCategory.Monster ||
                        list[i].Category == CardCategory.EvoMonster ||
                        list[i].Category == CardCategory.Virus)
                    {
                        useList.Add(list[i]);
                    }
                }
            }

            // ユニット画像のプリロード.
            for (int i = 0; i < useList.Count; i = i + 3)
            {
                // Uses the same batching as LoadCardImages: full batches of three, then a final
                // batch of one or two.
                if (i == useList.Count - 1)
                {
                    yield return GetUnitImage(useList[i]).StartAsCoroutine();
                }
                else if (i == useList.Count - 2)
                {
                    yield return Observable.Merge(
                        GetUnitImage(useList[i]),
                        GetUnitImage(useList[i + 1])).StartAsCoroutine(); // 2つずつ非同期ロード.
                }
                else
                {
                    yield return Observable.Merge(
                        GetUnitImage(useList[i]),
                        GetUnitImage(useList[i + 1]),
                        GetUnitImage(useList[i + 2])).StartAsCoroutine(); // 3つずつ非同期ロード.
                }
            }
            callBack.Invoke();
            yield break;
        }

        /// <summary>
        /// Lets one cache class serve several file-name rules. Each rule takes a card and returns a
        /// name without folder or prefix.
        /// </summary>
        private delegate string ResourceFileName(ICard card);

        static string GetCardImageName(ICard card)
        {
            return card.TextureFileName;
        }
        static string GetUnitImageName(ICard card)
        {
            // Rewrites every "monster" in the texture name to "unit", so a hypothetical
            // card_monster_01 becomes card_unit_01. A name that contains no "monster" is returned
            // unchanged.
            string resName = card.TextureFileName;
            resName = resName.Replace("monster", "unit");
            return resName;
        }
        static string GetVRUnitAbilityImageName(ICard card)
        {
            // Applies the same rewrite with "unit_vr". The mask rule below uses "unit_vr_a", and
            // the PR rules use "unit_pr" and "unit_pr_a".
            string resName = card.TextureFileName;
            resName = resName.Replace("monster", "unit_vr");
            return resName;
        }
        static string GetVRUnitAbilityImageMaskName(ICard card)
        {
            string resName = card.TextureFileName;
            resName = resName.Replace("monster", "unit_vr_a");
            return resName;
        }
        static string GetPRUnitAbilityImageName(ICard card)
        {
            string resName = card.TextureFileName;
            resName = resName.Replace("monster", "unit_pr");
            return resName;
        }
        static string GetPRUnitAbilityImageMaskName(ICard card)
        {
            string resName = card.TextureFileName;
            resName = resName.Replace("monster", "unit_pr_a");
            return resName;
        }

        private class CardResources
        {
            ResourceFileName GetFileName;

            public CardResources(ResourceFileName func)
            {
                GetFileName = func;
            }

            /// <summary>
            /// The cache is filled only when a load emits. Calling Get for an id whose load has not
            /// yet emitted starts another load.
            /// </summary>
            Dictionary<int, Sprite> m_Resources = new Dictionary<int, Sprite>();

            public IObservable<Sprite> Get(ICard card)
            {
                int id = card.CardId;
                // On a miss, the returned observable loads the image and stores it under the id as
                // it passes through. On a hit, the stored image is wrapped in Observable.Return,
                // so callers subscribe the same way in both cases.
                if (!m_Resources.ContainsKey(id))
                {
                    var fuga = Load(card).SelectMany(res =>
                    {
                        m_Resources[id] = res;
                        return Observable.Return(res);
                    });
                    return fuga;
                }

                return Observable.Return(m_Resources[id]);
            }

            public IObservable<Sprite> Load(ICard card)
            {
                // Card faces come through CardTextureLoader as NORMAL textures, using the raw
                // TextureFileName with no folder or prefix.
                return CardTextureLoader.LoadSpriteAsObservable(GetFileName(card), CardTextureLoader.TEXTURE_TYPE.NORMAL);
            }
        }

        private class CardResourcesSprite
        {
            string m_FolderPath;
            string m_Prefix;
            ResourceFileName GetFileName;

            public CardResourcesSprite(string folderPath, string prefix, ResourceFileName func)
            {
                m_FolderPath = folderPath;
                m_Prefix = prefix;
                GetFileName = func;
            }

            Dictionary<int, Sprite> m_Resources = new Dictionary<int, Sprite>();

            public IObservable<Sprite> Get(ICard card)
            {
                int id = card.CardId;
                if (!m_Resources.ContainsKey(id))
                {
                    var fuga = Load(card).SelectMany(res =>
                    {
                        m_Resources[id] = res;
                        return Observable.Return(res);
                    });
                    return fuga;
                }

                return Observable.Return(m_Resources[id]);
            }

            public IObservable<Sprite> Load(ICard card)
            {
                var fileName = m_Prefix + GetFileName(card);
                // Lowercases the folder, the name and .tga together. With Textures/Units/CardsVR
                // and the name kdm_te_card_unit_vr_01, the path becomes
                // resources/textures/units/cardsvr/kdm_te_card_unit_vr_01.tga.asset. The sub-asset
                // is still requested by its original-case name.
                var loadPath = "resources/" + (m_FolderPath + "/" + fileName + ".tga").ToLower() + ".asset";
                return SingletonMonoBehaviour<AssetLoader>.Instance
                    .GetSubAsset<Sprite>(loadPath, AssetNameUtil.GetAssetName(loadPath), fileName)
                    .SelectMany(sprite =>
                    {
                        // Releases the bundle at loadPath once the sprite has arrived, and only
                        // the sprite reference is kept in the cache.
                        SingletonMonoBehaviour<AssetLoader>.Instance.UnloadAssetBundle(loadPath); 
                        return Observable.Return(sprite);
                    });
            }
        }

        private class CardResourcesTexture
        {
            string m_Prefix;
            ResourceFileName GetFileName;

            public CardResourcesTexture(string folderPath, string prefix, ResourceFileName func)
            {
                m_Prefix = prefix;
                GetFileName = func;
            }

            Dictionary<int, Texture> m_Resources = new Dictionary<int, Texture>();

            public IObservable<Texture> Get(ICard card)
            {
                int id = card.CardId;
                if (!m_Resources.ContainsKey(id))
                {
                    var fuga = Load(card).SelectMany(res =>
                    {
                        m_Resources[id] = res;
                        return Observable.Return(res);
                    });
                    return fuga;
                }

                return Observable.Return(m_Resources[id]);
            }

            public IObservable<Texture> Load(ICard card)
            {
                // Unit textures go through UnitCardTextureLoader, which receives only the prefixed
                // name.
                return UnitCardTextureLoader.LoadTextureAsObservable(m_Prefix + GetFileName(card));
            }
        }


        private CardResources m_CardImage;
        private CardResourcesTexture m_UnitImage;
        private CardResourcesSprite m_UnitAbilityImageVR;
        private CardResourcesSprite m_UnitAbilityImageMaskVR;
        private CardResourcesSprite m_UnitAbilityImagePR;
        private CardResourcesSprite m_UnitAbilityImageMaskPR;

        public IObservable<Sprite> GetCardImage(ICard card)
        {
            return m_CardImage.Get(card);
        }
        public IObservable<Texture> GetUnitImage(ICard card)
        {
            return m_UnitImage.Get(card);
        }
        public IObservable<Sprite> GetUnitAbilityImage(ICard card)
        {
            // Any rarity other than VR falls through to the PR cache, and the mask getter below
            // chooses the same way.
            if( card.Rarity == CardRarity.VR )
            {
                return m_UnitAbilityImageVR.Get(card);
            }
            return m_UnitAbilityImagePR.Get(card);
        }
        public IObservable<Sprite> GetUnitAbilityImageMask(ICard card)
        {
            if (card.Rarity == CardRarity.VR)
            {
                return m_UnitAbilityImageMaskVR.Get(card);
            }
            return m_UnitAbilityImageMaskPR.Get(card);
        }
    }
}
