using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#if UNITY_EDITOR
using System;
#endif

namespace General
{
	public class CPUInfo : IReadonlyCPUInfo
	{
		public CPUInfo()
		{
		}

		public CPUInfo(IReadonlyCPUInfo info)
		{
			Id = info.Id;
			CharacterId = info.CharacterId;
			JokerId = info.JokerId;
			JokerCustomId = info.JokerCustomId;
			JokerLv = info.JokerLv;
			DeckId = info.DeckId;
			AiScript = info.AiScript;
			AgentRankId = info.AgentRankId;
			Name = info.Name;
		}

		public int Id
		{
			get;
			set;
		}

		public int CharacterId
		{
			get;
			set;
		}

		public int JokerId
		{
			get;
			set;
		}

		public int JokerCustomId
		{
			get;
			set;
		}

		public int JokerLv
		{
			get;
			set;
		}

		public int DeckId
		{
			get;
			set;
		}

		public string AiScript
		{
			get;
			set;
		}

		public int AgentRankId
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}
	}

	public class CPUInfoDB
	{
		private static List<CPUInfo> dataList = new List<CPUInfo>();

		/// <summary>
		/// データ取得
		/// </summary>
		/// <param name="id">Identifier.</param>
		public static IReadonlyCPUInfo GetInfo(int id)
		{
			if (dataList.Count == 0)
			{
				Load();
			}
			return dataList.Single(info => info.Id == id);
		}

		public static IEnumerable<CPUInfo> DataList()
		{
			if (dataList.Count == 0)
			{
				Load();
			}

			foreach (CPUInfo info in dataList)
			{
				yield return info;
			}
		}

		public static void Load()
		{
			TextAsset csv = Resources.Load("Texts/CPU/CPUDB") as TextAsset;	// CPUDBを読み込み

			string str = csv.text;														// TextAssetをstringに変換
			Load(str);
		}

		public static void Load(string jsonText)									// 外部でも読めるように分離
		{
			dataList.Clear();
			SimpleJSON.JSONNode obj = SimpleJSON.JSONNode.Parse(jsonText);			// パース

			// いただいたデータを一気に取る
			SimpleJSON.JSONNode jsonArray = obj["_datalist"];							// （）内の文字列で読み込む場所を指定

			for (int i = 0; i < jsonArray.Count; i++)									// つけた目印を1つずつ開く
			{
				SimpleJSON.JSONNode json = jsonArray[i];

				CPUInfo newData = new CPUInfo()
				{
					Id = json["ID"].AsInt,
					CharacterId = json["キャラクターID"].AsInt,
					JokerId = json["ジョーカーID"].AsInt,
					JokerCustomId = json["ジョーカーカスタマイズ"].AsInt,
					JokerLv = json["ジョーカーレベル"].AsInt,
					DeckId = json["デッキ"].AsInt,
					AiScript = json["AI"],
					AgentRankId = json["エージェントランクID"].AsInt,
					Name = json["カードテクスチャファイル名"],
				};

				dataList.Add(newData);
			}
		}
	}
}
