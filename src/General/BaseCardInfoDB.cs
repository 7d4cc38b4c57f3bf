/*
 * Looks up card data and converts card attributes between Japanese display strings and the game's
 * enums. GetInfo and EnableDataList read from one of two sources, chosen by the IsLocal flag. One
 * source is the shared StaticDataManager. The other is a list parsed from a bundled JSON text
 * asset, loaded lazily on first use. The JSON loader turns ability names into IDs through a
 * second, name-keyed ability table. That table is also loaded lazily, from its own JSON asset, and
 * can be emptied with DebugResetAbilityList so it reloads. All state is static and shared by every
 * caller.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace General
{
	/// <summary>
	/// Static, so the data source flag, the cached manager and both loaded tables are process-wide.
	/// </summary>
	public static class BaseCardInfoDB
	{
		private static Dictionary<string, int> m_NameIdTable1;
		private static Dictionary<string, int> m_NameIdTable2;
		private static Dictionary<string, int> m_NameIdTable3;
		private static Dictionary<string, int> m_NameIdTable4;
		/// <summary>
		/// A name's list index is its release version number. The empty string at index 0 makes
		/// "Ver1.0" map to 1.
		/// </summary>
		public static List<string> ReleaseVersionNames = new List<string>() {
        string.Empty, "Ver1.0","Ver1.1","Ver1.2","Ver1.3","Ver1.4","Ver1.5","Ver1.6","Ver1.7","Ver1.8","Ver1.9","Ver1.10"
    };
		/// <summary>
		/// Indexes here are cast straight to CardDischargeVersion, so entry order must match the
		/// enum. For example, "第一弾" is index 3.
		/// </summary>
		public static List<string> DischargeVersionNames = new List<string>() {
        string.Empty, "ベーシック","PR","第一弾", "第二弾","第三弾","第四弾","第五弾","第六弾","第七弾","第八弾","第九弾","第十弾"
    };
		/// <summary>
		/// Indexed by the same CardDischargeVersion values as DischargeVersionNames, so both lists
		/// must keep the same order and length.
		/// </summary>
		public static List<string> DischargeVersionShortNames = new List<string>() {
        string.Empty, "Basic","PR","Pack 1", "Pack 2","Pack 3","Pack 4","Pack 5","Pack 6","Pack 7","Pack 8","Pack 9","Pack 10"
    };
		/// <summary>
		/// Same indexing as DischargeVersionShortNames. Only index 1 differs, reading "Basic Pack".
		/// </summary>
		public static List<string> DischargeVersionLongNames = new List<string>() {
        string.Empty, "Basic Pack", "PR", "Pack 1", "Pack 2", "Pack 3","Pack 4","Pack 5","Pack 6","Pack 7","Pack 8","Pack 9","Pack 10"
    };

		/// <summary>
		/// When true, GetInfo and EnableDataList read the locally parsed list instead of
		/// StaticDataManager.
		/// </summary>
		private static bool m_IsLocal = false;  // DBJsonローカル版かどうか

		/// <summary>
		/// Stays empty until DebugLoad runs. An empty list is what triggers that load.
		/// </summary>
		private static List<ICard> m_DataList = new List<ICard>();  /// カードデータ
		private static StaticDataManager _staticManager = null;

		// ローカルかどうかを登録
		public static void SetIsLocal( bool isLocal )
		{
			m_IsLocal = isLocal;
		}
		// ローカルかどうか
		public static bool IsLocal
		{
			get { return m_IsLocal; }
		}

		/// <summary>
		/// Caches StaticDataManager.Instance on first access and reuses it afterwards.
		/// </summary>
		public static StaticDataManager StaticManager
		{
			get
			{
				if ( _staticManager == null )
				{
					_staticManager = StaticDataManager.Instance;
				}
				return _staticManager;
			}
		}

		/// <summary>
		/// 指定したIDのカード情報を取得する
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		static public ICard GetInfo( CardID id )
		{
			// ダミーデータをチェック
			if ( Battle.TutorialDefine.DummyList.ContainsKey( (int)id.Val ) )
			{
				// Tutorial dummy entries take priority over both data sources for the same ID.
				return Battle.TutorialDefine.GetDummyData( (int)id.Val );
			}

			if ( !m_IsLocal )
			{
				// The lookup uses Val, so a foil ID returns the same data as its plain
				// counterpart.
				var data = StaticManager.GetCard( (int)id.Val );
				return data;
			}

			// Loads the local JSON on first use when nothing has filled the list yet.
			if ( m_DataList.Count == 0 )
			{
				// ユニットテストでは、Awakeが走らないので、ここでロードしてしまう。
				DebugLoad();
			}
			// Single throws if no card has this ID, or if more than one does.
			return m_DataList.Single( info => info.CardId == id.Val );
		}

		/// <summary>
		/// 無効以外のリストを取得
		/// </summary>
		/// <returns></returns>
		static public IEnumerable<Card> EnableDataList()
		{
			// This is an iterator, so none of this runs, including the lazy load, until the result
			// is enumerated.
			if ( !m_IsLocal )
			{
				var ids = StaticManager.GetCardIds();
				for ( var i = 0; i < ids.Count; i++ )
				{
					// The cast requires each returned ICard to be a Card, including any tutorial
					// dummy entry with a matching ID.
					var card = (Card)GetInfo( new CardID( (uint)ids[ i ] ) );
					// 背景画像は戦闘中含めて弾きます
					if ( card.TextureFileName == "ban_n0000" )
					{
						continue;
					}
					var dVer = card.DischargeVer;
					if ( dVer != CardDischargeVersion.Dummy )
					{
						yield return card;
					}
					else
					{
						// In this branch, Dummy discharge versions still produce an element, a
						// null, so callers must handle null items. The local branch below skips
						// such cards instead.
						yield return null;
					}
				}
			}
			else
			{
				if ( m_DataList.Count == 0 )
				{
					// ユニットテストでは、Awakeが走らないので、ここでロードしてしまう。
					DebugLoad();
				}

				for ( var i = 0; i < m_DataList.Count; i++ )
				{
					var card = (Card)m_DataList[ i ];
					// 背景画像は戦闘中含めて弾きます
					if ( card.TextureFileName == "ban_n0000" )
					{
						continue;
					}

					// The local branch filters on ReleaseVer, while the server branch filters on
					// DischargeVer.
					if ( card.ReleaseVer != CardVersion.DUMMY )
					{
						// 背景画像以外で登録されていたらリターン！
						yield return card;
					}
				}
			}
		}

		/// <summary>
		/// バージョン文字列 => バージョン番号
		/// </summary>
		/// <param name="versionName">バージョン名</param>
		/// <returns>バージョン番号</returns>
		static public int GetReleaseVersionNo( string versionName )
		{
			// Null gives -1, as does any name not in the list. string.Empty gives 0.
			return versionName != null ? ReleaseVersionNames.IndexOf( versionName ) : -1;
		}

		/// <summary>
		/// バージョン文字列 => バージョン番号
		/// </summary>
		/// <param name="versionName">バージョン名</param>
		/// <returns>バージョン番号</returns>
		static public int GetDischargeVersionNo( string versionName )
		{
			// Same rules as GetReleaseVersionNo, applied to DischargeVersionNames. For example,
			// "PR" gives 2.
			return versionName != null ? DischargeVersionNames.IndexOf( versionName ) : -1;
		}

		/// <summary>
		/// カード種別文字列 => enum
		/// </summary>
		/// <param name="str">カード種別(日本語)</param>
		/// <returns></returns>
		static public CardCategory StringToCategory( string str )
		{
			// Unknown strings, including null, throw InvalidOperationException.
			switch ( str )
			{
				case "ダミー":
					return CardCategory.Dummy;
				case "モンスター":
					return CardCategory.Monster;
				case "進化獣":
					return CardCategory.EvoMonster;
				case "トリガー":
					return CardCategory.Trigger;
				case "タクティクス":
					return CardCategory.Tactics;
				case "インターセプト":
					return CardCategory.Intercept;
				case "ジョーカー":
					return CardCategory.Joker;
				case "ウィルス":
					return CardCategory.Virus;
				default:
					// ここまでで判定に漏れた値は存在しえない。
					throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// カード種別enum => カード種別文字列
		/// </summary>
		/// <param name="cate">カード種別</param>
		/// <returns>カード種別文字列</returns>
		static public string CategoryToString( CardCategory cate )
		{
			switch ( cate )
			{
				case CardCategory.Dummy:
					return "ダミー";
				case CardCategory.Monster:
					// These output strings differ from the ones StringToCategory accepts for
					// Monster and EvoMonster, so converting to a string and back throws for those
					// two.
					return "ユニット";
				case CardCategory.EvoMonster:
					return "進化";
				case CardCategory.Trigger:
					return "トリガー";
				case CardCategory.Tactics:
					return "タクティクス";
				case CardCategory.Intercept:
					return "インターセプト";
				case CardCategory.Joker:
					return "ジョーカー";
				case CardCategory.Virus:
					return "ウィルス";
			}
			// Any enum value without a case returns an empty string.
			return string.Empty;
		}

		/// <summary>
		/// 属性文字列 => enum
		/// </summary>
		/// <param name="str">属性文字列</param>
		/// <returns></returns>
		static public CardColor StringToElement( string str )
		{
			// Only these six strings are accepted. Anything else throws.
			switch ( str )
			{
				case "ダミー":
					return CardColor.Dummy;
				case "赤":
					return CardColor.Red;
				case "黄":
					return CardColor.Yellow;
				case "青":
					return CardColor.Blue;
				case "緑":
					return CardColor.Green;
				case "無色":
					return CardColor.Colorless;
				default:
					throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// 属性enum => 属性文字列
		/// </summary>
		/// <param name="elem">属性</param>
		/// <returns>属性文字列</returns>
		static public string ElementToString( CardColor elem )
		{
			switch ( elem )
			{
				case CardColor.Dummy:
					return "ダミー";
				case CardColor.Red:
					return "赤";
				case CardColor.Yellow:
					return "黄";
				case CardColor.Blue:
					return "青";
				case CardColor.Green:
					return "緑";
				case CardColor.Colorless:
					return "無色";
			}
			// Unlisted CardColor values return an empty string.
			return string.Empty;
		}

		/// <summary>
		/// レアリティ文字列 => enum
		/// </summary>
		/// <param name="str">レアリティ</param>
		/// <returns></returns>
		static public CardRarity StringToRarity( string str )
		{
			// Rarity codes must match exactly, including case. "c" throws.
			switch ( str )
			{
				case "ダミー":
					return CardRarity.Dummy;
				case "C":
					return CardRarity.C;
				case "UC":
					return CardRarity.UC;
				case "R":
					return CardRarity.R;
				case "VR":
					return CardRarity.VR;
				case "SR":
					return CardRarity.SR;
				case "LR":
					return CardRarity.LR;
				case "PR":
					return CardRarity.PR;
				default:
					throw new System.InvalidOperationException();
			}
		}

		// レアリティenum => レアリティ文字列
		static public string RarityToString( CardRarity rare )
		{
			switch ( rare )
			{
				case CardRarity.Dummy:
					return "ダミー";
				case CardRarity.C:
					return "C";
				case CardRarity.UC:
					return "UC";
				case CardRarity.R:
					return "R";
				case CardRarity.VR:
					return "VR";
				case CardRarity.SR:
					return "SR";
				case CardRarity.LR:
					return "LR";
				case CardRarity.PR:
					return "PR";
			}
			// Unlisted CardRarity values return an empty string.
			return string.Empty;
		}

		/// <summary>
		/// 種族文字列 => enum
		/// </summary>
		/// <param name="str">種族</param>
		/// <returns></returns>
		static public CardRace StringToRace( string str )
		{
			// Unlike the other string-to-enum converters, an unknown race does not throw.
			switch ( str )
			{
				case "ダミー":
					return CardRace.Dummy;
				case "珍獣":
					return CardRace.RareAnimal;
				case "戦士":
					return CardRace.Warrior;
				case "魔導士":
					return CardRace.Mage;
				case "精霊":
					return CardRace.Spirit;
				case "悪魔":
					return CardRace.Devil;
				case "獣":
					return CardRace.Beast;
				case "亜竜":
					return CardRace.DragonSub;
				case "機械":
					return CardRace.Machine;
				case "巨人":
					return CardRace.Giant;
				case "海洋":
					return CardRace.Marine;
				case "不死":
					return CardRace.Undead;
				case "英雄":
					return CardRace.Hero;
				case "神":
					return CardRace.God;
				case "竜":
					return CardRace.Dragon;
				case "侍":
					return CardRace.Samurai;
				case "忍者":
					return CardRace.Ninja;
				case "天使":
					return CardRace.Angel;
				case "昆虫":
					return CardRace.Insect;
				case "盗賊":
					return CardRace.Thief;
				case "道化師":
					return CardRace.Clown;
				case "神獣":
					return CardRace.GodBeast;
				case "舞姫":
					return CardRace.Dancer;
				default:
					// Unmatched strings, including null, fall back to Dummy.
					return CardRace.Dummy;
			}
		}

		/// <summary>
		/// 種族enum => 種族文字列
		/// </summary>
		/// <param name="str">種族</param>
		/// <returns>種族文字列</returns>
		static public string RaceToString( CardRace str )
		{
			switch ( str )
			{
				case CardRace.Dummy:
					return "ダミー";
				case CardRace.RareAnimal:
					return "珍獣";
				case CardRace.Warrior:
					return "戦士";
				case CardRace.Mage:
					return "魔導士";
				case CardRace.Spirit:
					return "精霊";
				case CardRace.Devil:
					return "悪魔";
				case CardRace.Beast:
					return "獣";
				case CardRace.DragonSub:
					return "亜竜";
				case CardRace.Machine:
					return "機械";
				case CardRace.Giant:
					return "巨人";
				case CardRace.Marine:
					return "海洋";
				case CardRace.Undead:
					return "不死";
				case CardRace.Hero:
					return "英雄";
				case CardRace.God:
					return "神";
				case CardRace.Dragon:
					return "竜";
				case CardRace.Samurai:
					return "侍";
				case CardRace.Ninja:
					return "忍者";
				case CardRace.Angel:
					return "天使";
				case CardRace.Insect:
					return "昆虫";
				case CardRace.Thief:
					return "盗賊";
				case CardRace.Clown:
					return "道化師";
				case CardRace.GodBeast:
					return "神獣";
				case CardRace.Dancer:
					return "舞姫";
				default:
					// Unlisted CardRace values map to the Dummy string.
					return "ダミー";
			}
		}

		/// <summary>
		/// カードバージョン文字列 => enum
		/// </summary>
		/// <param name="str">バージョン種別(日本語)</param>
		/// <returns></returns>
		static public CardDischargeVersion StringToVersion( string str )
		{
			// The list index is used directly as the enum value.
			var version = DischargeVersionNames.IndexOf( str );
			if ( version >= 13 )
			{
				// ここまでで判定に漏れた値は存在しえない。
				throw new System.InvalidOperationException();
			}
			return (CardDischargeVersion)version;
		}

		/// <summary>
		/// バージョン文字列変換
		/// </summary>
		/// <param name="version">バージョン</param>
		/// <returns>バージョン文字列</returns>
		static public string VersionToShortString( CardDischargeVersion version )
		{
			// The enum value indexes the list directly. For example, value 3 gives "Pack 1".
			if ( (int)version >= DischargeVersionShortNames.Count )
			{
				// ここまでで判定に漏れた値は存在しえない。
				throw new System.InvalidOperationException();
			}
			return DischargeVersionShortNames[ (int)version ];
		}

		/// <summary>
		/// バージョン文字列変換
		/// </summary>
		/// <param name="version">バージョン</param>
		/// <returns>バージョン文字列</returns>
		static public string VersionToLongString( CardDischargeVersion version )
		{
			// For example, value 1 gives "Basic Pack" and value 2 gives "PR".
			if ( (int)version >= DischargeVersionLongNames.Count )
			{
				// ここまでで判定に漏れた値は存在しえない。
				throw new System.InvalidOperationException();
			}
			return DischargeVersionLongNames[ (int)version ];
		}

		#region DEBUG
		/// <summary>
		/// Rebuilds m_DataList from the bundled JSON. Each entry becomes a Card with its localized
		/// text attached.
		/// </summary>
		static private void DebugLoad()
		{
			// The path is relative to a Resources folder. If the asset is missing, the as-cast
			// yields null and the next line throws.
			var textDB = Resources.Load( "Texts/Dummy/cardInfoDB" ) as TextAsset;
			var jsonText = textDB.text;

			// Clearing first keeps repeated loads from duplicating entries.
			m_DataList.Clear();
			var json = SimpleJSON.JSONNode.Parse( jsonText );
			var datalist = json[ "_datalist" ];
			Debug.LogWarning( "datalist.Count:" + datalist.Count );
			for ( int i = 0; i < datalist.Count; i++ )
			{
				var data = datalist[ i ];
				// Reads exactly three bp values and five ability slots per entry. Ability names
				// become ID strings through the ability table, which is loaded on first lookup.
				var cdata = new Alralin.Modules.StaticData.Data.CardData
				{
					cardId = data[ "マスターID" ].AsInt,
					releaseVer = data[ "リリースVer" ],
					releasedAt = 0,
					dischargeVer = data[ "排出Ver" ],
					category = data[ "カテゴリー" ],
					color = data[ "属性" ],
					rarity = data[ "レアリティ" ],
					race = RaceStringToString( data[ "種族" ] ),
					cp = data[ "コスト" ].AsInt,
					id = data[ "マスターID" ],
					cardTexture = data[ "カードテクスチャファイル名" ],
					// BP
					battlePoint = new List<int>
				{
					data[ "bp" ][0].AsInt,
					data[ "bp" ][1].AsInt,
					data[ "bp" ][2].AsInt,
				},
					// ability
					abilityIds = new List<string>
				{
					// リンクを貼っているのでIDに変換します
					AbilityStringNameToID( data[ "ability" ][0] ),
					AbilityStringNameToID( data[ "ability" ][1] ),
					AbilityStringNameToID( data[ "ability" ][2] ),
					AbilityStringNameToID( data[ "ability" ][3] ),
					AbilityStringNameToID( data[ "ability" ][4] ),
				}
				};
				// Keyed by the same master ID as the card data.
				var ctData = new Alralin.Modules.StaticData.Data.CardTextLocalized
				{
					id = data[ "マスターID" ].AsInt,
					name = data[ "名前" ],
					description = data[ "テキスト" ],
					flavorText = data[ "フレーバーテキスト" ],
				};
				var card = new Card((int)data[ "マスターID" ].AsInt, cdata );
				// The translation is attached after construction, so the card holds both the data
				// and the localized text.
				card.SetTranslation( ctData );
				m_DataList.Add( card );
			}
			Debug.LogWarning( "m_DataList.Count:" + m_DataList.Count );
		}

		/// <summary>
		/// Replaces "武身" with "武神" and returns every other string unchanged.
		/// </summary>
		private static string RaceStringToString( string str )
		{
			// 煩わしいので変換を噛ませる
			if ( str == "武身" )
			{
				return "武神";
			}
			return str;
		}

		/// <summary>
		/// Turns an ability name into its numeric ID as a string. Returns "0" when no ability
		/// matches.
		/// </summary>
		private static string AbilityStringNameToID( string str )
		{
			var id = str;

			// nullチェック
			if ( id == null || id == string.Empty || id == "ダミー" )
			{
				id = "ダミー";
			}

			var infoComp = DebugGetAbilityByName( id );

			if ( infoComp != null )
			{
				return infoComp.Id.ToString();
			}
			return "0";
		}
		#endregion


		#region JSONから読んじゃおう
		/// <summary>
		/// Keyed by ability name. Filled on the first lookup when empty.
		/// </summary>
		private static Dictionary<string, Battle.AbilityInfo> m_DebugAbilityList = new Dictionary<string, Battle.AbilityInfo>();
		/// <summary>
		/// Maps ability ID back to name. Filled in the same pass as m_DebugAbilityList.
		/// </summary>
		private static Dictionary<int, string> m_DebugAbilityIdNameList = new Dictionary<int, string>();

		// リセット
		public static void DebugResetAbilityList()
		{
			// With the name table empty, the next DebugGetAbilityByName call reloads both tables.
			m_DebugAbilityList.Clear();
			m_DebugAbilityIdNameList.Clear();
		}

		// やることは共通です。ゲットした後、中にリンクでアビリティがぶら下がってます。これをIDに変換します = int
		private static Battle.AbilityInfo DebugGetAbilityByName( string name )
		{
			// If loading adds nothing, the table stays empty, and every lookup retries the load
			// and returns null.
			if ( m_DebugAbilityList.Count == 0 )
			{
				DebugLoadAbiltiy();
			}

			if ( m_DebugAbilityList.ContainsKey( name ) )
			{
				return m_DebugAbilityList[ name ];
			}

			return null;
		}
		
		// アビリティのロード
		private static void DebugLoadAbiltiy()
		{
			// Loads only when the ability manager is in local mode. Otherwise both tables stay
			// empty.
			if ( Battle.AbilityManager.IsLocal)
			{
				var textDB = Resources.Load( "Texts/Dummy/AbilityInfoDB" ) as TextAsset;
				var jsonText = textDB.text;
				DebugLoadAbilityJson( jsonText );
			}
		}
		// JSONから読み込む
		private static void DebugLoadAbilityJson( string jsonText )
		{
			// Jsonからロードする。
			var json = SimpleJSON.JSONNode.Parse( jsonText );
			// Entries are read by fixed indexes below, so each one must supply the counts used
			// there: two timings, three parameters per condition, and five per target and effect.
			var jsonList = json[ "_abilitylist" ];

			for ( int i = 0; i < jsonList.Count; i++ )
			{
				var data = jsonList[ i ];

				var abilityInfo = new Battle.AbilityInfo();
				abilityInfo.Id = data[ "ID" ].AsInt;					//アビリティID
				abilityInfo.Name = data[ "アビリティ名" ];				//アビリティ名
				abilityInfo.DispName = data[ "アビリティ表示名" ];			//アビリティ表示名
				// データ変換するのでIDと合わせこんでおきます。
				Battle.AbilityInfoConvert.AbilityId = abilityInfo.Id;
				Battle.AbilityInfoConvert.AbilityName = abilityInfo.Name;
				abilityInfo.EfficacyText = data[ "効果説明" ];	//テキスト
				abilityInfo.FieldEfficacy = Battle.AbilityInfoConvert.StrToAbilityFieldEffectType( data[ "フィールド効果フラグ" ] );
				abilityInfo.ActivateTiming = Battle.AbilityInfoConvert.StrToAbilityTiming( data[ "発動タイミング" ] );
				// Writes into arrays that AbilityInfo must already hold at these sizes: two
				// timings, three AddConds, and five target and effect parameters.
				abilityInfo.DisappearTimings[ 0 ] = Battle.AbilityInfoConvert.StrToAbilityEffectSpan( data[ "消失タイミング" ][ 0 ] );
				abilityInfo.DisappearTimings[ 1 ] = Battle.AbilityInfoConvert.StrToAbilityEffectSpan( data[ "消失タイミング" ][ 1 ] );
				abilityInfo.ActivateCondition.CondType = Battle.AbilityInfoConvert.Str2AbilityCondition( data[ "発動条件" ] );
				abilityInfo.ActivateCondition.CondParams[ 0 ] = data[ "発動条件パラメータ" ][ 0 ].AsInt;
				abilityInfo.ActivateCondition.CondParams[ 1 ] = data[ "発動条件パラメータ" ][ 1 ].AsInt;
				abilityInfo.ActivateCondition.CondParams[ 2 ] = data[ "発動条件パラメータ" ][ 2 ].AsInt;
				abilityInfo.AddConds[ 0 ].CondType = Battle.AbilityInfoConvert.Str2AbilityCondition( data[ "追加条件" ] );
				abilityInfo.AddConds[ 0 ].CondParams[ 0 ] = data[ "追加条件パラメータ" ][ 0 ].AsInt;
				abilityInfo.AddConds[ 0 ].CondParams[ 1 ] = data[ "追加条件パラメータ" ][ 1 ].AsInt;
				abilityInfo.AddConds[ 0 ].CondParams[ 2 ] = data[ "追加条件パラメータ" ][ 2 ].AsInt;
				abilityInfo.AddConds[ 1 ].CondType = Battle.AbilityInfoConvert.Str2AbilityCondition( data[ "追加条件2" ] );
				abilityInfo.AddConds[ 1 ].CondParams[ 0 ] = data[ "追加条件パラメータ2" ][ 0 ].AsInt;
				abilityInfo.AddConds[ 1 ].CondParams[ 1 ] = data[ "追加条件パラメータ2" ][ 1 ].AsInt;
				abilityInfo.AddConds[ 1 ].CondParams[ 2 ] = data[ "追加条件パラメータ2" ][ 2 ].AsInt;
				abilityInfo.AddConds[ 2 ].CondType = Battle.AbilityInfoConvert.Str2AbilityCondition( data[ "追加条件3" ] );
				abilityInfo.AddConds[ 2 ].CondParams[ 0 ] = data[ "追加条件パラメータ3" ][ 0 ].AsInt;
				abilityInfo.AddConds[ 2 ].CondParams[ 1 ] = data[ "追加条件パラメータ3" ][ 1 ].AsInt;
				abilityInfo.AddConds[ 2 ].CondParams[ 2 ] = data[ "追加条件パラメータ3" ][ 2 ].AsInt;
				abilityInfo.Target = Battle.AbilityInfoConvert.Str2AbilitTarget( data[ "対象" ] );
				abilityInfo.TargetParams[ 0 ] = data[ "対象パラメータ" ][ 0 ].AsInt;
				abilityInfo.TargetParams[ 1 ] = data[ "対象パラメータ" ][ 1 ].AsInt;
				abilityInfo.TargetParams[ 2 ] = data[ "対象パラメータ" ][ 2 ].AsInt;
				abilityInfo.TargetParams[ 3 ] = data[ "対象パラメータ" ][ 3 ].AsInt;
				abilityInfo.TargetParams[ 4 ] = data[ "対象パラメータ" ][ 4 ].AsInt;
				abilityInfo.Target2 = Battle.AbilityInfoConvert.Str2AbilitTarget( data[ "対象2" ] );
				abilityInfo.TargetParams2[ 0 ] = data[ "対象パラメータ2" ][ 0 ].AsInt;
				abilityInfo.TargetParams2[ 1 ] = data[ "対象パラメータ2" ][ 1 ].AsInt;
				abilityInfo.TargetParams2[ 2 ] = data[ "対象パラメータ2" ][ 2 ].AsInt;
				abilityInfo.TargetParams2[ 3 ] = data[ "対象パラメータ2" ][ 3 ].AsInt;
				abilityInfo.TargetParams2[ 4 ] = data[ "対象パラメータ2" ][ 4 ].AsInt;
				abilityInfo.Efficacy.EfficacyType = Battle.AbilityInfoConvert.Str2AbilityEfficacy( data[ "効果" ] );
				abilityInfo.Efficacy.EfficacyParams[ 0 ] = data[ "効果パラメータ" ][ 0 ].AsInt;
				abilityInfo.Efficacy.EfficacyParams[ 1 ] = data[ "効果パラメータ" ][ 1 ].AsInt;
				abilityInfo.Efficacy.EfficacyParams[ 2 ] = data[ "効果パラメータ" ][ 2 ].AsInt;
				abilityInfo.Efficacy.EfficacyParams[ 3 ] = data[ "効果パラメータ" ][ 3 ].AsInt;
				abilityInfo.Efficacy.EfficacyParams[ 4 ] = data[ "効果パラメータ" ][ 4 ].AsInt;
				abilityInfo.Efficacy2.EfficacyType = Battle.AbilityInfoConvert.Str2AbilityEfficacy( data[ "効果2" ] );
				abilityInfo.Efficacy2.EfficacyParams[ 0 ] = data[ "効果パラメータ2" ][ 0 ].AsInt;
				abilityInfo.Efficacy2.EfficacyParams[ 1 ] = data[ "効果パラメータ2" ][ 1 ].AsInt;
				abilityInfo.Efficacy2.EfficacyParams[ 2 ] = data[ "効果パラメータ2" ][ 2 ].AsInt;
				abilityInfo.Efficacy2.EfficacyParams[ 3 ] = data[ "効果パラメータ2" ][ 3 ].AsInt;
				abilityInfo.Efficacy2.EfficacyParams[ 4 ] = data[ "効果パラメータ2" ][ 4 ].AsInt;

				try
				{
					// Dictionary.Add throws on a duplicate name. The catch stores the entry under
					// the name plus "_". A third entry with the same name throws from inside the
					// catch.
					m_DebugAbilityList.Add( abilityInfo.Name, abilityInfo );
				}
				catch
				{
					// アビリティ名重複=ダミーなどなので、回避する
					m_DebugAbilityList.Add( abilityInfo.Name + "_", abilityInfo );
				}

				// ID=>Name変換も入れておこう
				m_DebugAbilityIdNameList.Add( abilityInfo.Id, abilityInfo.Name );
			}
		}
		#endregion
	}
}
