using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace General
{
	/// <summary>
	/// custom inspector上で表示するデータ列挙子
	/// TipsMasterDataは編集用にデータをコピーする
	/// </summary>
	// AfterQuestTipsSetting(戦闘終了時Tips用)
    // AfterMenuTipsSetting(メニュートップ時Tips用)
	// BeforeQuestTipsSetting(戦闘開始時Tips用)//事実上の未実装
	public class TipsData : IReadonlyTipsData {
		// コンストラクタ
		public TipsData()
		{
			//基本クラスにコピー
			Ranks = new List<int> ();
		}

		// コンストラクタ
		public TipsData(IReadonlyTipsData data )
		{
			//基本クラスにコピー
			Id = data.Id;
			// Ranks are copied into a new list so edits here do not change the source data; Rank
			// is reset to 0 rather than copied.
			Scene = data.Scene;
			Ranks = new List<int> ();
			Ranks.AddRange (data.Ranks);
			Rank = 0;
		}

        // コンストラクタ
        public TipsData(JToken data)
        {
            //基本クラスにコピー
            Id = data[ "ID" ].ToObject<int>();
            // Keys must match the source data exactly, including the Japanese column name; a
            // missing key throws on ToObject.
            Scene = data["表示TIPS"].ToObject<string>();
            Ranks = data["rank"].ToObject<List<int>>();
            Rank = 0;
        }

		/// <summary>
		/// ID
		/// </summary>
		public int Id { get; set; }
		/// <summary>
		/// 表示シーン名
		/// </summary>
		public string Scene { get; set; }
		/// <summary>
		/// 表示するランク
		/// </summary>
		public List<int> Ranks { get; set; }
		/// <summary>
		/// 表示するランクの最低値
		/// </summary>
		public int Rank { get; set; }
	}
}
