/*
 * Maps a graphic file type string to the component type used to display it, letting an optional
 * static callback override the built-in mapping first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	/// <summary>
	/// 画像ファイルのタイプから、セットするべき画像オブジェクトのクラスのインスタンスを作る
	/// </summary>
	public class AdvGraphicObjectFactory
	{
		//カスタムオブジェクト生成用コールバックの定義
		public delegate void CreateCustom(string fileType, ref System.Type type);
		public static CreateCustom CallbackCreateCustom;

		static Dictionary<string, int> dns;
		internal static System.Type Create(string graphicFileType)
		{
			//カスタム画像ファイルに対応  
			if (CallbackCreateCustom != null)
			{
				System.Type type = null;
				// The callback starts with null, so leaving the type unset falls through to the
				// built-in cases.
				CallbackCreateCustom(graphicFileType, ref type);
				if (type != null)
				{
					return type;
				}
			}

			//画像ファイルのタイプごとで生成する画像オブジェクトクラスのインスタンスを生成
			const string _prefab = "Prefab";
			const string _3D = "3D";
			const string _2D = "2D";
			switch (graphicFileType)
			{
				case _prefab: return typeof(AdvGraphicObjectPrefab);
				case _3D: return typeof(AdvGraphicObject3DModel);
				// Unknown or null types, such as "Sprite", fall back to the 2D sprite type.
				case _2D:
				default:
					return typeof(AdvGraphicObject2DSprite);
			}
		}
	}
}
