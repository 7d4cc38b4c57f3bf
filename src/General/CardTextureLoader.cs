/*
 * Loads card sprites either from asset bundles as observables or from Resources, synchronously or
 * through a coroutine. Paths are the card texture directory, then the card_ prefix, then a texture
 * file name taken from a string or from a card's TextureFileName. The observable route appends
 * .png when absent, lowercases the path into a bundle name, loads a named sub-sprite and unloads
 * the bundle once the sprite arrives. The Resources route loads every sprite at the path and picks
 * one by the display type's numeric value.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;
using Alralin.Modules.Data.interfaces;


namespace General
{
    /// <summary>
    /// カードテクスチャロード
    /// </summary>
    public static class CardTextureLoader
    {
        /// <summary>
        /// カードテクスチャファイルのDirectoryパス
        /// </summary>
        private const string kCardTextureDirectory = "Textures/Cards/";

        /// <summary>
        /// カードテクスチャファイルのファイル名prefix
        /// </summary>
        private const string kCardTexturePrefix = "card_";

        /// <summary>
        /// 在庫不明、情報取得できなかった時
        /// </summary>
        private const string kCardSpriteNameNormal = "card";

        /// <summary>
        /// 在庫1まい(デッキ編集とか)
        /// </summary>
        private const string kCardSpriteNameInDeck = "deck_card";


        /// <summary>
        /// カードテクスチャの表示形態
        /// </summary>
        public enum TEXTURE_TYPE
        {
            /// <summary>
            /// These numeric values double as indices into the sprite array in LoadTexture, so
            /// renumbering them changes which sprite is picked.
            /// </summary>
            NORMAL = 0,
            DECK_CARD = 1
        }

        /// <summary>
        /// 指定されたカードテクスチャファイル名からObservableで返す.
        /// 
        /// 拡張子.pngは含めない(?).
        /// </summary>
        /// <param name="textureName">カードテクスチャファイル名</param>
        /// <param name="textureType">カードテクスチャの表示形態(?)</param>
        public static IObservable<Sprite> LoadSpriteAsObservable(
            string textureFileName, TEXTURE_TYPE textureType = TEXTURE_TYPE.NORMAL)
        {
            // ファイル名から必要な情報を取得しロードへ
            return LoadSpriteAsObservable(
                GetTexturePath(textureFileName),
                GetTextureName(textureFileName),
                GetSpriteName(textureType));
        }

        /// <summary>
        /// 指定されたカードテクスチャファイルパスから、カードテクスチャ名、スプライト名でObservableで返す.
        /// 
        /// textureFilePath "Resources/~.png"
        /// texturename "picture_card_card_style_usagi.png"
        /// spritename "card" or "deck_card"
        /// </summary>
        /// <param name="textureFilePath">カードテクスチャ画像パス</param>
        /// <param name="textureName">カードテクスチャ画像名</param>
        /// <param name="spriteName">カードテクスチャ内スプライト名</param>
        public static IObservable<Sprite> LoadSpriteAsObservable(
            string textureFilePath, string textureName, string spriteName)
        {
            // raw(未加工)として呼ばれてきた場合はそこにも.pngを含める
            if (!textureFilePath.Contains(".png"))
            {
                // The check uses Contains, so a path with .png anywhere is left as is; for example
                // "Textures/Cards/card_abc" becomes "Textures/Cards/card_abc.png" and then the
                // bundle name "resources/textures/cards/card_abc.png.asset".
                textureFilePath += ".png";
            }

            // アセットバンドル名を再構築
            // AssetBundle.name は小文字に置き換えられるので注意
            // "Resources/~.png" -> "resources/~.png.asset"
            string assetBundleName = "resources/" + textureFilePath.ToLower() + ".asset";

            // 取得したスプライトに対して後処理、アンロードする
            return SingletonMonoBehaviour<AssetLoader>.Instance
                .GetSubAsset<Sprite>(assetBundleName, AssetNameUtil.GetAssetName(assetBundleName), spriteName)
                .SelectMany(sprite =>
                {
                    // The bundle is unloaded inside SelectMany, before the sprite is passed on to
                    // subscribers.
                    SingletonMonoBehaviour<AssetLoader>.Instance.UnloadAssetBundle(assetBundleName);
                    return Observable.Return(sprite);
                });
        }

        /// <summary>
        /// カード情報から.
        /// </summary>
        /// <returns>The texture.</returns>
        /// <param name="cardInfo">Card info.</param>
        public static Sprite LoadTexture(ICard cardInfo)
        {
            return LoadTexture(GetTexturePath(cardInfo), TEXTURE_TYPE.NORMAL);
        }

        /// <summary>
        /// 指定された絶対パスよりサイズを指定してカードテクスチャをロードする.
        /// 
        /// ここも適当にしておくとヤバイ．
        /// </summary>
        public static Sprite LoadTexture(string path, TEXTURE_TYPE texType = TEXTURE_TYPE.NORMAL)
        {
            // 一応貼り付ける
            Sprite[] sprites = Resources.LoadAll<Sprite>(path);

            // カード絵が見つからない
            if (sprites == null || sprites.Length == 0)
            {
                // A missing texture logs and returns null; LoadAsyncTexture treats that null as a
                // failed load.
                Debug.LogError("sprites not found : " + path);
                return null;
            }

            // With a single sprite, or a type value past the end, the first sprite is used; for
            // example two sprites with DECK_CARD (1) return sprites[1], while one sprite returns
            // sprites[0] whatever the type.
            if (sprites.Length > 1 && sprites.Length > (int)texType)
            {
                return sprites[(int)texType];
            }

            return sprites[0];
        }

        /// <summary>
        /// 指定されたパスよりテクスチャを非同期読み込みする.
        ///　(スプライトになおす)
        /// </summary>
        public static IEnumerator LoadAsyncTexture(
            ICard cardInfo, System.Action<Sprite> action, TEXTURE_TYPE texType = TEXTURE_TYPE.NORMAL)
        {
            // Set from inside the callback so the coroutine can tell afterwards whether a sprite
            // was delivered.
            bool isSuccess = false;

            // LoadTexture runs synchronously before Observable.Return is built, so the observable
            // only wraps an already loaded sprite or null.
            var coroutine = Observable.Return(LoadTexture(GetTexturePath(cardInfo), texType))
                .StartAsCoroutine(sprite =>
                {
                    if (sprite != null)
                    {
                        isSuccess = true;
                        action(sprite);
                    }
                });

            yield return coroutine;

            if (!isSuccess)
            {
                // When the synchronous load gave null, the string overload loads the same path
                // again through Resources.LoadAsync; that path ignores texType, and action is
                // called with its result even if it is null.
                yield return LoadAsyncTexture(GetTexturePath(cardInfo), action);
            }
        }

        /// <summary>
        /// メンドクサイので旧メソッド
        /// </summary>
        /// <param name="path"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static IEnumerator LoadAsyncTexture(string path, System.Action<Sprite> action)
        {
            // load async
            ResourceRequest resReq = Resources.LoadAsync<Sprite>(path);

            // 読み込み中
            while (!resReq.isDone)
            {
                // Yields one frame per check until the request finishes; the asset is then cast,
                // which gives null if it is absent or not a Sprite.
                yield return 0;
            }

            // 読みこみ終了
            action(resReq.asset as Sprite);
        }

        /// <summary>
        /// カード情報からカードテクスチャファイルパスへ変換
        /// </summary>
        /// <returns>The texture path.</returns>
        /// <param name="cardInfo">Card info.</param>
        private static string GetTexturePath(ICard cardInfo)
        {
            // Texture/Cards/card_xxxxx
            return kCardTextureDirectory + kCardTexturePrefix + cardInfo.TextureFileName;
        }

        /// <summary>
        /// カードテクスチャファイル名からカードテクスチャファイルパスへ変換
        /// </summary>
        private static string GetTexturePath(string textureName)
        {
            // Same path shape as the ICard overload, for example "xyz" gives
            // "Textures/Cards/card_xyz" with no extension.
            return kCardTextureDirectory + kCardTexturePrefix + textureName;
        }

        /// <summary>
        /// カードテクスチャ名を返す
        /// </summary>
        private static string GetTextureName(string textureName)
        {
            return kCardTexturePrefix + textureName;
        }

        /// <summary>
        /// スプライト名を返す
        /// </summary>
        private static string GetSpriteName(TEXTURE_TYPE textureType)
        {
            // NORMAL selects the sprite named "card"; every other type selects "deck_card".
            return textureType == TEXTURE_TYPE.NORMAL
                ? kCardSpriteNameNormal
                : kCardSpriteNameInDeck;
        }

        /// <summary>
        /// Only the exact name "card" maps to NORMAL; any other name, including "deck_card", maps
        /// to DECK_CARD.
        /// </summary>
        private static TEXTURE_TYPE GetTextureType(string textureTypeName)
        {
            return textureTypeName.Equals(kCardSpriteNameNormal)
                ? TEXTURE_TYPE.NORMAL
                : TEXTURE_TYPE.DECK_CARD;
        }
    }
}
