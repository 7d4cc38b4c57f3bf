using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#if UNITY_EDITOR
using System;
#endif

namespace General
{
	public class CPUDeckInfo : IReadonlyCPUDeckInfo
	{
		public CPUDeckInfo()
		{
			CardIds = new List<CardID>();
		}

		public CPUDeckInfo(IReadonlyCPUDeckInfo info)
		{
			Id = info.Id;
			Name = info.Name;
			CardIds = new List<CardID>();
			CardIds.AddRange(info.CardIds);
		}

		public int Id
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public List<CardID> CardIds
		{
			get;
			set;
		}
	}

	public class CPUDeckInfoDB
	{
		private static List<CPUDeckInfo> dataList = new List<CPUDeckInfo>();

		/// <summary>
		/// データ取得
		/// </summary>
		/// <param name="id">Identifier.</param>
		public static IReadonlyCPUDeckInfo GetInfo(int id)
		{
			if (dataList.Count == 0)
			{
				Load();
			}
			return dataList.Single(info => info.Id == id);
		}

		public static IEnumerable<CPUDeckInfo> DataList()
		{
			if (dataList.Count == 0)
			{
				Load();
			}

			foreach (CPUDeckInfo info in dataList)
			{
				yield return info;
			}
		}

		public static void Load()
		{
			TextAsset csv = Resources.Load("Texts/CPU/CPUDeckDB") as TextAsset;	// CPUDeckDBを読み込み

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

				CPUDeckInfo newData = new CPUDeckInfo()
				{
					Id = json["ID"].AsInt,
					Name = json["デッキ名"],
				};

				int cardCount = json["card"].Count;
				for (int j = 0; j < cardCount; j++)
				{
					newData.CardIds.Add(new CardID((uint)json["card"][j].AsInt, false));
				}

				dataList.Add(newData);
			}
		}
	}
}
