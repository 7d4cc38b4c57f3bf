/*
 * Adds a custom asset file type to Utage's file manager so that story textures and prefabs are
 * loaded from asset bundles. StoryAssetFileManager registers FindAsset on Awake and returns a
 * StoryAssetFile for Texture or UnityObject settings, leaving the reference untouched otherwise.
 * CoLoadAsync builds a bundle name under story/resources/, loads and stores the asset, then
 * unloads the bundle. GetSprite builds a sprite from the loaded texture once and caches it.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;

namespace Utage
{
	//!	アセットファイルの情報
	/*!
		@details
			画像、サウンド、プレハブなどのアセットファイル情報
	*/
	public class StoryAssetFile : AssetFileBase
	{
		//!	ファイルパス
		/*! 
			CSVなどに書かれたファイル名（拡張子、フォルダなし）
		*/
		public StoryAssetFile(string filePath, AssetFileSetting setting, StringGridRow rowData)
			: base(filePath, setting, rowData)
		{
		}

		//テクスチャのキャッシュを外部に依存
        public override IEnumerator CoLoadAsync(float timeOutDownload)
        {
            //bundleがlower設定のため小文字に入れ替える
            string path = FileName.ToLower();

            if (FileType == AssetFileType.Texture)
            {
                // For example, "Chara/Hero" becomes "chara/hero.png" with bundle
                // "story/resources/chara/hero.png.asset". A ".png" anywhere in the path suppresses
                // the append.
                if( ! path.Contains(".png") ) path = path + ".png";

                string assetBundleName = "story/resources/" + path + ".asset";
                string assetName = AssetNameUtil.GetAssetName(path);
                
                yield return AssetLoader.Instance.GetAsset<Texture2D>(assetBundleName, assetName)
                    .StartAsCoroutine(result =>
                    {
                        this.Texture = result;
                        // The bundle is unloaded as soon as the loaded texture has been stored.
                        AssetLoader.Instance.UnloadAssetBundle(assetBundleName);
                    });
            }
            else if (FileType == AssetFileType.UnityObject)
            {
                if( ! path.Contains(".prefab") ) path = path + ".prefab";

                string assetBundleName = "story/resources/" + path + ".asset";
                string assetName = AssetNameUtil.GetAssetName(path);
                
                yield return AssetLoader.Instance.GetAsset<GameObject>(assetBundleName, assetName)
                    .StartAsCoroutine(result =>
                    {
                        this.UnityObject = result;
                        AssetLoader.Instance.UnloadAssetBundle(assetBundleName);
                    });
            }
            // Marked as loaded once the asset is set. Only Texture and UnityObject files load
            // anything.
            IsLoadEndOriginal = true;
        }

		//! アンロード
		public override void Unload()
		{
			//ロード終了フラグを変更するだけにしとく
			IsLoadEndOriginal = false;
		}

		//!	テクスチャからスプライトを得る
		public override Sprite GetSprite(GraphicInfo graphic, float pixelsToUnits)
		{
			//スプライトがなければ作成してキャッシュ
			if (this.Sprite == null)
			{
				// Once cached, the sprite is returned for later calls even if they pass a
				// different graphic or pixelsToUnits.
				if (graphic != null)
				{
					//GraphicInfo指定ありの場合
					this.Sprite = UtageToolKit.CreateSprite(Texture, pixelsToUnits, graphic.Pivot);
				}
				else
				{
					//指定なしの場合は中心で作成
					this.Sprite = UtageToolKit.CreateSprite(Texture, pixelsToUnits);
				}
			}
			return this.Sprite;
		}
	}

    public class StoryAssetFileManager : MonoBehaviour
    {
        void Awake()
        {
            // The handler is added on Awake, so lookups made before then do not reach FindAsset.
            AssetFileManager.GetCustomLoadManager().OnFindAsset += FindAsset;
        }

        void FindAsset(string filePath, AssetFileManagerSettings settings, StringGridRow rowData, ref AssetFile asset)
        {
			//ファイル設定を得る
            AssetFileSetting setting = settings.FindSettingFromPath(filePath);
            // Both handled file types produce the same StoryAssetFile. For any other type, the
            // asset reference passed in is left as it was.
            if (setting.FileType == AssetFileType.Texture)
            {
                asset = new StoryAssetFile(filePath, setting, rowData);
            }
			else if (setting.FileType == AssetFileType.UnityObject)
			{
				asset = new StoryAssetFile(filePath, setting, rowData);
			}
		}
    }
}
