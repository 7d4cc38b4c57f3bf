/*
 * Shows one card's art on a RawImage. The sprite is requested through the shared
 * AsyncLoadLimitControll, and the art is drawn monochrome when the user holds none of that card.
 * Initialize records the requested id and an optional callback before handing off to CardBase.
 * OnInitialize either reuses the last applied texture when the id is unchanged, or shows the
 * placeholder and queues a load. The load ends in SetSprite, which applies the image only if the
 * card still matches, and UpdateImage and UpdateMaterial choose the material from possession data.
 */
using UnityEngine;
using UnityEngine.UI;
using General;
using Alralin.Modules.Data.interfaces;
using System;
using DG.Tweening;
using UniRx;

namespace DeckEdit
{
    /// <summary>
    /// AsyncLoadLimitControll を介し、カード画像の読み込みを行う
    /// </summary>
    public sealed class CardImageAsyncLoad : CardBase
    {
        // 読み込み対象の TEXTURE_TYPE
        public CardTextureLoader.TEXTURE_TYPE TexType = CardTextureLoader.TEXTURE_TYPE.NORMAL;
        /// <summary>
        /// RawImage 取得用プロパティ
        /// </summary>
        RawImage m_image = null;
        /// <summary>
        /// Fetched on first access and cached; GetComponent runs again only while the cached value
        /// is null.
        /// </summary>
        public RawImage Image
        {
            get
            {
                if (m_image == null)
                {
                    m_image = GetComponent<RawImage>();
                }
                return m_image;
            }
        }

        /// <summary>初期化リクエスト時のカードID </summary>
        int CardIdArt { get; set; }
        /// <summary>最後に初期化（画像読み込み終了された）カードID </summary>
        int LastCardIdArt { get; set; }
        /// <summary>最後に適用された画像のテクスチャ </summary>
        Texture LastTexture { get; set; }

        /// <summary>コールバック </summary>
        Action Callback { get; set; }
        [Tooltip("読み込み中カード画像テクスチャ")][SerializeField]Texture2D m_TexDefault = null;
        [Tooltip("通常表示用マテリアル")][SerializeField]Material m_MatNormalSource = null;
        /// <summary>
        /// These are per-instance copies made in Awake, so setting mainTexture on them never
        /// affects the source materials or other cards.
        /// </summary>
        Material m_MatNormal = null;
        [Tooltip("非所持表示用（白黒）マテリアル")][SerializeField]Material m_MatMonochromeSource = null;
        Material m_MatMonochrome = null;

        bool IsDestroyed;

        void Awake()
        {
            // The loader reference is static, so only the first card to wake looks it up;
            // GetOrNewComponent(null) creates a host GameObject if no Instance exists yet.
            if(AsyncLoadLimitControll == null)
            {
                AsyncLoadLimitControll = DeckEdit.AsyncLoadLimitControll.GetOrNewComponent(null);
            }
            Image.texture = m_TexDefault;
            m_MatMonochrome = Instantiate(m_MatMonochromeSource);
            m_MatNormal = Instantiate(m_MatNormalSource);
        }

        /// <summary>
        /// 非同期ロード制限用コントローラ
        /// </summary>
        /// <typeparam name="AsyncLoadLimitControll"></typeparam>
        /// <returns></returns>
        static AsyncLoadLimitControll AsyncLoadLimitControll { get; set; }


        // (Override) ここより、CardBase にて使用するメソッドをオーバーライドしていく
        public void Initialize(int cardIdArt, Action callback = null)
        {
            CardIdArt = cardIdArt;
            Callback = callback;
            base.Initialize(cardIdArt);
        }

        protected override void OnInitialize()
        {
            // 最後に初期化した画像IDと今回初期化する画像IDが同じならロードしない（コンテナに特有のロード処理を止める）
            if (LastCardIdArt == CardInfo.CardId)
            {
                UpdateImage(LastTexture, CardInfo.CardId);
                if (Callback != null)
                {
                    Callback();
                }
                return;
            }

            // The placeholder is set before the request because the loader may answer at once from
            // its cache; SetSprite then overwrites it instead of being overwritten by it.
            LastTexture = m_TexDefault;
            UpdateMaterial(false, m_TexDefault);

            AsyncLoadLimitControll.LoadAsyncRequest(CardInfo, SetSprite, TexType);
        }

        /// <summary>
        /// スプライトセット後、更新を行う
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="cardID"></param>
        void SetSprite(Sprite sprite, CardID cardID)
        {
            // The loader may still hold this delegate after the card is destroyed, so late
            // completions stop here before touching Image.
            if (IsDestroyed) return;

            // 読み込み中の IDが瞬間的にすり変わってた場合、読み込んだ画像が誤って適用されてしまうため、このチェック
            if (CardInfo.CardId == cardID.ValForArt)
            {
                UpdateImage(sprite.texture, (int)cardID.ValForArt);
            }
            // The callback fires even when the loaded art is discarded as stale.
            if(Callback != null)
            {
                Callback();
            }
        }

        /// <summary>
        /// 画像の更新を行う
        /// LastCardIdArt, LastTexture にそれぞれ値を代入
        /// ロードしてきた画像のマテリアルを変更
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="cardIdArt"></param>
        void UpdateImage(Texture texture, int cardIdArt)
        {
            LastCardIdArt = cardIdArt;
            LastTexture = texture;
            // Possession is looked up by CardIdArt, the id last passed to Initialize, not by the
            // cardIdArt argument. When LoadCard returns null, UpdateMaterial is not called, so the
            // image keeps its earlier material while LastTexture still records the new texture.
            var ucInfo = UserPossessionCardDataManager.Instance.LoadCard(CardIdArt);

            // UserCardData が null の場合はカードが見つからない
            // 見つかったときは、所持枚数（Count）が 0 以下なら白黒
            if (ucInfo != null)
            {
                // Example: a Count of 0 selects the monochrome copy, and a Count of 2 selects the
                // normal one.
                UpdateMaterial(ucInfo.Count <= 0, texture);
            }
        }

        public void UpdateMaterial(bool isMonochrome, Texture texture = null)
        {
            // With Image.texture cleared, the RawImage shows the material's mainTexture;
            // SetMaterialDirty makes the UI redraw with the changed material.
            Image.texture = null;
            Image.material = isMonochrome ? m_MatMonochrome : m_MatNormal;
            // A null texture argument falls back to LastTexture.
            Image.material.mainTexture = texture != null ? texture : LastTexture;
            Image.SetMaterialDirty();
        }

        void OnDestroy()
        {
            IsDestroyed = true;
        }

    }

}
