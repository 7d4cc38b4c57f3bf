/*
 * Loads a fixed set of tutorial highlight and pointer prefabs for battle through the generic
 * ResourceManager base, keyed by the ERes enum. A static table maps each key to two strings: an
 * asset path and the prefab's name. OnInitialize runs as a coroutine. It first registers that
 * table with SetPath, then loads every key in enum order, waiting for each load to finish before
 * starting the next. Adding a resource therefore needs both a new enum value above Num and a
 * matching table row.
 */
using System.Collections.Generic;
using UniRx;

//------------------------------------------------------------
// TutorialResource
//------------------------------------------------------------

namespace Battle
{
	/// <summary>
	/// Specialises ResourceManager with ERes as the key type and GameObject as the resource type,
	/// so each key stands for one prefab.
	/// </summary>
	public class TutorialResource : ResourceManager<TutorialResource.ERes, UnityEngine.GameObject>
	{
		//---------------------------------------------
		// リソースパステーブル
		//---------------------------------------------
		private static readonly Dictionary<ERes, string[]> Path = new Dictionary<ERes, string[]>
		{
			{ ERes.Pointer                , new[] { "Prefabs/Battle/Tutorial/Tutorial_Pointer.prefab.asset"                    , "Tutorial_Pointer"                     } },
			{ ERes.Block                  , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_Block.prefab.asset"                  , "TutoHighligt_Block"                   } },
			{ ERes.BattleIcon             , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_BattleIcon.prefab.asset"             , "TutoHighligt_BattleIcon"              } },
			{ ERes.BPCard                 , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_BPCard.prefab.asset"                 , "TutoHighligt_BPCard"                  } },
			{ ERes.LvCard                 , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_LVCard.prefab.asset"                 , "TutoHighligt_LVCard"                  } },
			{ ERes.BPUnit                 , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_BPUnit.prefab.asset"                 , "TutoHighligt_BPUnit"                  } },
			{ ERes.LvUnit                 , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_LVUnit.prefab.asset"                 , "TutoHighligt_LVUnit"                  } },
			{ ERes.CardLarge              , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CardLarge.prefab.asset"              , "TutoHighligt_CardLarge"               } },
			{ ERes.CardLarge_Tap          , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CardLarge_Tap.prefab.asset"          , "TutoHighligt_CardLarge_Tap"           } },
			{ ERes.CardLarge_Drive        , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CardLarge_Drive.prefab.asset"        , "TutoHighligt_CardLarge_Drive"         } },
			{ ERes.CardLager_OverDrive    , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CardLarge_OverDrive.prefab.asset"     , "TutoHighligt_CardLarge_OverDrive"     } },
			{ ERes.CardSmall              , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CardSmall.prefab.asset"              , "TutoHighligt_CardSmall"               } },
			{ ERes.CemeteryButton         , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CemeteryButton.prefab.asset"         , "TutoHighligt_CemeteryButton"          } },
			{ ERes.CP_Card                , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CP_Card.prefab.asset"                , "TutoHighligt_CP_Card"                 } },
			{ ERes.CP_Opponent            , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CP_Opponent.prefab.asset"            , "TutoHighligt_CP_Opponent"             } },
			{ ERes.CP_Self                , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CP_Self.prefab.asset"                , "TutoHighligt_CP_Self"                 } },
			{ ERes.CP_Self_Large          , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CP_Self_Large.prefab.asset"          , "TutoHighligt_CP_Self_Large"           } },
			{ ERes.CP_Self_Large_Pointer  , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_CP_Self_Large_Pointer.prefab.asset"  , "TutoHighligt_CP_Self_Large_Pointer"   } },
			{ ERes.HandSmall              , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_HandSmall.prefab.asset"              , "TutoHighligt_HandSmall"               } },
			{ ERes.HandSmall_Tap          , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_HandSmall_Tap.prefab.asset"          , "TutoHighligt_HandSmall_Tap"           } },
			{ ERes.Joker_Opponent         , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_Joker_Opponent.prefab.asset"         , "TutoHighligt_Joker_Opponent"          } },
			{ ERes.Joker_Self             , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_Joker_Self.prefab.asset"             , "TutoHighligt_Joker_Self"              } },
			{ ERes.Life                   , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_Life.prefab.asset"                   , "TutoHighligt_Life"                    } },
			{ ERes.MulliganButton         , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_MulliganButton.prefab.asset"         , "TutoHighligt_MulliganButton"          } },
			{ ERes.Trigger                , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_Trigger.prefab.asset"                , "TutoHighligt_Trigger"                 } },
			{ ERes.Trigger_Arrow          , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_Trigger_Arrow.prefab.asset"          , "TutoHighligt_Trigger_Arrow"           } },
			{ ERes.TurnEnd                , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_TurnEnd.prefab.asset"                , "TutoHighligt_TurnEnd"                 } },
			{ ERes.TurnTimer              , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_TurnTimer.prefab.asset"              , "TutoHighligt_TurnTimer"               } },
			{ ERes.Unit                   , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_Unit.prefab.asset"                   , "TutoHighligt_Unit"                    } },
			{ ERes.Unit_Tap               , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_Unit_Tap.prefab.asset"               , "TutoHighligt_Unit_Tap"                } },
			{ ERes.UnitAttack             , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_UnitAttack.prefab.asset"             , "TutoHighligt_UnitAttack"              } },
			{ ERes.UnitCircle             , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_UnitCircle.prefab.asset"             , "TutoHighligt_UnitCircle"              } },
			{ ERes.TurnIconSelf           , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_PlayerTurn.prefab.asset"             , "TutoHighligt_PlayerTurn"              } },
			{ ERes.TurnIconOpponent       , new[] { "Prefabs/Battle/Tutorial/TutoHighligt_OpponentTurn.prefab.asset"           , "TutoHighligt_OpponentTurn"            } },
		};

		//---------------------------------------------
		protected override System.Collections.IEnumerator OnInitialize()
		{
			// The table is handed to the base class before the loop, so it is registered before
			// the first Load call. Because Path is static and readonly, every instance registers
			// the same dictionary.
			SetPath(Path);
			// ERes values use the default consecutive numbering from 0, so incrementing the enum
			// walks every key in declaration order. With Num equal to 34, the loop runs for values
			// 0 through 33 and loads 34 prefabs, one for each of the 34 table rows.
			for(var i = ERes.Pointer; i < ERes.Num; ++i)
			{
				// StartAsCoroutine from UniRx turns the observable returned by Load into a
				// coroutine. Yielding it suspends OnInitialize until that load completes, so loads
				// run strictly one after another and initialization ends only once the last key is
				// loaded.
				yield return Load(i).StartAsCoroutine();
			}
		}

		//---------------------------------------------
		public enum ERes
		{
			/// <summary>
			/// Declaration order here fixes both the numeric values and the loading order, so
			/// inserting a value in the middle shifts every later value by one.
			/// </summary>
			Pointer,					/** ポインター表示				*/
			Block,						/** ブロック数の強調			*/
			BattleIcon,					/** バトル(攻撃として選択可能	*/
			BPCard,						/** カードのBP					*/
			LvCard,						/** カードのレベル				*/
			BPUnit,						/** ユニットのBP				*/
			LvUnit,						/** ユニットのレベル				*/
			CardLarge,					/** カード大表示				*/
			CardLarge_Tap,				/** カード大タップ明示			*/
			CardLarge_Drive,			/** カード大ドライブ明示			*/
			/// <summary>
			/// This key's table row loads the TutoHighligt_CardLarge_OverDrive prefab, whose name
			/// is spelled differently from the key.
			/// </summary>
			CardLager_OverDrive,		/** カード大オーバードライブ明示 */
			CardSmall,					/** カード小表示				*/
			CemeteryButton,				/** 墓地ボタン強調				*/
			CP_Card,					/** カウンターCP強調(CP欄)		*/
			CP_Opponent,				/** カウンターCP強調(相手)		*/
			CP_Self,					/** カウンターCP強調(自分)		*/
			CP_Self_Large,				/** カウンターCP強調(自分大)		*/
			/// <summary>
			/// This key has its own prefab in the table rather than being built from CP_Self_Large
			/// plus Pointer.
			/// </summary>
			CP_Self_Large_Pointer,		/** カウンターCP強調(自分大...)	*/
			HandSmall,					/** 手札表示(小)				*/
			HandSmall_Tap,				/** 手札表示(小...)				*/
			Joker_Opponent,				/** ジョーカー強調(相手)			*/
			Joker_Self,					/** ジョーカー強調(自分)			*/
			Life,						/** CP減算を強調表示				*/
			MulliganButton,				/** マリガンボタン強調			*/
			Trigger,					/** CP増加を強調表示				*/
			Trigger_Arrow,				/** Life 読み取り下矢印			*/
			TurnEnd,					/** ターンエンドボタン強調		*/
			TurnTimer,					/** ターンタイマー強調			*/
			Unit,						/** ユニット強調					*/
			Unit_Tap,					/** ユニット強調（タップ...)		*/
			UnitAttack,					/** ユニット強調（アタック...）	*/
			UnitCircle,					/** ユニット強調					*/
			/// <summary>
			/// Loads the TutoHighligt_PlayerTurn prefab, and the key below loads
			/// TutoHighligt_OpponentTurn. Searching by prefab name will therefore not match these
			/// two keys.
			/// </summary>
			TurnIconSelf,				/** 自分ターン強調				*/
			TurnIconOpponent,			/** 相手ターン強調				*/
			/// <summary>
			/// Num is not a resource. It equals the count of values before it and serves as the
			/// exclusive bound of the loading loop, so new entries must go above it and each needs
			/// a matching Path row.
			/// </summary>
			Num,
		};
	}
}
