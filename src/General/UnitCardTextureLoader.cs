/*
 * Loads unit card textures from asset bundles as observables. A file name gets the unit card
 * texture directory in front and a .tga extension when it has none, and is lowercased into a
 * bundle name. The texture is fetched under the given name, then the bundle is unloaded.
 */
using System;
using UnityEngine;
using UniRx;
using Alralin.Modules.Data.interfaces;

namespace General
{
    /// <summary>
    /// ユニットカードテクスチャロード
    /// </summary>
    public static class UnitCardTextureLoader
    {
        /// <summary>
        /// カードテクスチャファイルのDirectoryパス
        /// </summary>
        private const string kCardTextureDirectory = "Textures/Units/Cards/";


        /// <summary>
        /// 指定されたカードテクスチャファイル名からObservableで返す.
        /// 
        /// 拡張子は含めない(?).
        /// </summary>
        /// <param name="textureName">カードテクスチャファイル名</param>
        public static IObservable<Texture> LoadTextureAsObservable(string textureFileName)
        {
            // ファイル名から必要な情報を取得しロードへ
            return LoadTextureAsObservable(
                GetTexturePath(textureFileName),
                textureFileName);
        }
        
        /// <summary>
        /// 指定されたカードテクスチャファイルパスから、カードテクスチャ名でObservableで返す.
        /// 
        /// textureFilePath "Resources/~.tga"
        /// </summary>
        /// <param name="textureFilePath">カードテクスチャ画像パス</param>
        /// <param name="textureName">カードテクスチャ画像名</param>
        public static IObservable<Texture> LoadTextureAsObservable(
            string textureFilePath, string textureName)
        {
            // raw(未加工)として呼ばれてきた場合はそこにも.tgaを含める
            if (!textureFilePath.Contains(".tga"))
            {
                // For example "abc" becomes "Textures/Units/Cards/abc.tga" and the bundle
                // "resources/textures/units/cards/abc.tga.asset", while the asset name stays "abc"
                // in its original case.
                textureFilePath += ".tga";
            }

            // アセットバンドル名を再構築
            // AssetBundle.name は小文字に置き換えられるので注意
            // "Resources/~.tga" -> "resources/~.tga.asset"
            string assetBundleName = "resources/" + textureFilePath.ToLower() + ".asset";

            // 取得したテクスチャに対して後処理、アンロードする
            return SingletonMonoBehaviour<AssetLoader>.Instance
                .GetAsset<Texture>(assetBundleName, textureName)
                .Select(texture =>
                {
                    // Unloading runs inside Select, once per emitted texture, before subscribers
                    // receive that texture.
                    SingletonMonoBehaviour<AssetLoader>.Instance.UnloadAssetBundle(assetBundleName);
                    return texture;
                });
        }
        
        /// <summary>
        /// 指定されたカードテクスチャファイル名からカードテクスチャファイルパスへ変換
        /// </summary>
        private static string GetTexturePath(string textureName)
        {
            // No file name prefix is added here, unlike the card sprite paths.
            return kCardTextureDirectory + textureName;
        }
        
    }
}
