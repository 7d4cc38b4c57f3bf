/*
 * Tries out card data stored as JSON. SaveJson writes three fixed cards to dummyData.json in a
 * Resources folder under the project's asset path. LoadJson reads that data back through Resources
 * and passes one card's texture path to a ResourceLoadAsyncTest in the scene, moving to the next
 * card on each call.
 */
using System.IO;
using UnityEngine;

namespace Sandbox
{
    /// <summary>Json ファイルを読み込んで、中身を表示するコンポーネント</summary>
    public class LoadJsonTest : MonoBehaviour
    {
        /// <summary>
        /// Counts LoadJson calls so that each call picks the next of the three cards.
        /// </summary>
        int index = 0;
        /// <summary>resource へのパスは固定でいい</summary>
        private string JsonFilePath => Application.dataPath + "/Scripts/Sandbox/Resources/dummyData.json";

        /// <summary>Json ファイルを読み込む</summary>
        public void LoadJson()
        {
            // JsonFilePath points into a Resources folder, so the file SaveJson writes is the
            // asset found here under the name dummyData.
            TextAsset textAsset = Resources.Load<TextAsset>("dummyData");
            CardDataSandboxArray dataArray = JsonUtility.FromJson<CardDataSandboxArray>(textAsset.text);
            // index++ % 3 cycles 0, 1, 2, 0…; for example, the fourth call has index 3 and loads
            // card 0 again, which needs the array to hold at least three entries.
            var resourceLoadAsyncTest = FindObjectOfType<ResourceLoadAsyncTest>();
            // Load
            resourceLoadAsyncTest.Load(dataArray.Data[index++%3].TexturePath);
        }
        
        /// <summary>Json ファイルの上書き保存する</summary>
        public void SaveJson()
        {
            CardDataSandboxArray dataArray = new CardDataSandboxArray();
            dataArray.Data = new CardDataSandbox[3];
            dataArray.Data[0] = new CardDataSandbox
            {
                CardId = 0,
                TexturePath = "Textures/Cards/card_000",
            };
            dataArray.Data[1] = new CardDataSandbox
            {
                CardId = 100,
                TexturePath = "Textures/Cards/card_001",
            };
            dataArray.Data[2] = new CardDataSandbox
            {
                CardId = 4649,
                TexturePath = "Textures/Cards/card_monster_r0007",
            };
            // The second argument turns on pretty printing, so the file is indented and readable.
            string json = JsonUtility.ToJson(dataArray,true);
            // Replaces the whole file each time it is called.
            File.WriteAllText(JsonFilePath, json);
        }
    }
    
    /// <summary>サンドボックスに使われる stringJson</summary>
    [System.Serializable]
    public class CardDataSandboxArray
    {
        /// <summary>CardID と FilePath が入ったカード情報</summary>
        public CardDataSandbox[] Data;
    }
    
    /// <summary>サンドボックスに使われる stringJson</summary>
    [System.Serializable]
    public class CardDataSandbox 
    {
        /// <summary>CardID</summary>
        public int CardId;
        /// <summary>テクスチャのパス</summary>
        public string TexturePath;
    }
}
