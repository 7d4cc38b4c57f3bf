/*
 * Turns battle events into mission progress on the singleton MissionManager. Awake caches that
 * manager and resets its battle counter, and the event methods depend on Awake having run first.
 * The public event methods forward to the manager through private helpers. The counter events go
 * through AddParam with a fixed string key and an amount of 1 or the caller's value, and each
 * helper builds a log line from the stored value. UpdateMission runs the manager's mission update
 * as a coroutine on this component for story, casual, friend and event battles, and otherwise
 * calls the callback at once.
 */
using UnityEngine;
using Alralin.Modules.StaticData.Types;
using General;
using Mission;

namespace Battle.Server
{
	public class BattleServerMissionManager : MonoBehaviour
	{
		//======================================================================
		//	変数
		//======================================================================

		private MissionManager m_Manager;	// ミッションマネージャー

		//======================================================================
		//	関数
		//======================================================================

		/// <summary>
		/// 初期設定
		/// </summary>
		private void Awake()
		{
			// Every method except the non-mission branch of UpdateMission uses m_Manager without a
			// null check, so this assignment has to happen before any of them is called.
			m_Manager = MissionManager.Instance;
			m_Manager.ResetBattleCounter();
		}

		/// <summary>
		/// ミッションを更新
		/// </summary>
		/// <param name="callBack">コールバック</param>
		public void UpdateMission( System.Action callBack )
		{
			// Only these four battle modes start the mission update. In any other mode the
			// callback still runs, synchronously, so code that continues from the callback is not
			// left waiting.
			if ( GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.STORY  ||
				GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.CASUAL ||
				GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.FRIEND ||
				GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.EVENT )
			{
				// The coroutine is started on this component, so Unity stops it if this GameObject
				// is deactivated or destroyed before it finishes.
				StartCoroutine( m_Manager.UpdateMission( callBack ) );
			}
			else
			{
				// The null-conditional call lets callers pass no callback.
				callBack?.Invoke();
			}
		}

		/// <summary>
		/// ターン終了
		/// </summary>
		public void SwitchTurn()
		{
			m_Manager.SwitchTurn();
		}

		/// <summary>
		/// ゲーム終了
		/// </summary>
		public void GameEnd()
		{
			m_Manager.GameSet();
		}

		/// <summary>
		/// カードカテゴリを指定してカードの使用
		/// </summary>
		/// <param name="category">カードカテゴリ</param>
		public void UseCardWithCategory( CardCategory category )
		{
			AddUseCardWithCategory( category );
		}

		/// <summary>
		/// カードの色を指定してそのカードのユニットを召喚
		/// </summary>
		/// <param name="color">カードの色</param>
		public void SummonUnitWithColor( CardColor color )
		{
			AddSummonUnitWithColor( color );
		}

		/// <summary>
		/// 特定の効果の発動
		/// </summary>
		/// <param name="label">効果ラベル</param>
		public void UseSpEffect( ServerUnitLabelDefine.SpEffectLabel label )
		{
			AddUseAbility( label );
		}

		/// <summary>
		/// プレイヤー攻撃
		/// </summary>
		public void PlayerAttack()
		{
			// Each fixed-count method adds 1 under its own key string. The key is the only link to
			// the mission data, so changing a key here changes which counter moves. A player
			// attack, for instance, counts under "pvpMatches".
			AddParam( "pvpMatches", 1 );
		}

		/// <summary>
		/// パイロットとして能力発動
		/// </summary>
		public void InvokeAbility()
		{
			AddParam( "invokeAbility", 1 );
		}

		/// <summary>
		/// オーバーライド
		/// </summary>
		public void Override()
		{
			AddParam( "useOverride", 1 );
		}

		/// <summary>
		/// オーバークロック
		/// </summary>
		public void Overclock()
		{
			AddParam( "useOverclock", 1 );
		}

		/// <summary>
		/// バトル
		/// </summary>
		public void UnitBattle()
		{
			AddParam( "unitAttack", 1 );
		}

		/// <summary>
		/// 相手ユニットブレイク
		/// </summary>
		public void OpponentUnitBreak()
		{
			AddParam( "unitDestroy", 1 );
		}

		/// <summary>
		/// ユニット消失
		/// </summary>
		public void UnitExclusion( int value )
		{
			// Unlike the fixed-count methods, this takes its amount from the caller:
			// UnitExclusion(3) adds 3 under "extinguishUnit" in one call.
			AddParam( "extinguishUnit", value );
		}

		/// <summary>
		/// 相手手札ブレイク
		/// </summary>
		public void OpponentHandBreak( int value )
		{
			AddParam( "destroyCard", value );
		}

		/// <summary>
		/// マリガン
		/// </summary>
		public void DoMulligan()
		{
			AddParam( "doMulligan", 1 );
		}

		/// <summary>
		/// 墓地リカバリー
		/// </summary>
		public void GetCemeteryCard( int value )
		{
			AddParam( "retrieveDiscardedCard", value );
		}

		/// <summary>
		/// 指定したユニットのbpをセットする
		/// </summary>
		public void UnitBpOver( int value )
		{
			// Not a counter: the value is set on the manager rather than added, and SetUnitBP
			// below logs only when the stored value changes.
			SetUnitBP( value );
		}

		/// <summary>
		/// ストアに指定したcpをセットする
		/// </summary>
		public void CPOver( int value )
		{
			SetCp( value );
		}

		/// <summary>
		/// 1ターンに与えたプレイヤーダメージ
		/// </summary>
		public void OneTurnPlayerDamage( int value )
		{
			// The one-turn methods use dedicated manager calls instead of AddParam, so no key
			// string is involved.
			AddDoDamageInOneTurn(value);
		}

		/// <summary>
		/// 1ターン内のドロー枚数
		/// </summary>
		public void OneTurnDrawCard( int value )
		{
			AddDrawCardInOneTurn(value);
		}

		/// <summary>
		/// 1ターン中の攻撃回数
		/// </summary>
		public void OneTurnUnitAttack( )
		{
			// Each call records exactly one attack.
			AddDoAttacksInOneTurn(1);
		}

		#region private関数
		/// <summary>
		/// パラメータ追加
		/// </summary>
		private void AddParam( string type, int value = 1 )
		{
			// The sub key is empty. The log line reads the value back with the same key and the
			// same empty sub key.
			m_Manager.AddParam( type, value, string.Empty );
			OutputLog( "[" + type + "]" + value + " " + m_Manager.GetMissionUpdateData(type,string.Empty).m_Value );
		}

		/// <summary>
		/// カードカテゴリを指定してカードの使用数を記録
		/// </summary>
		/// <param name="category">カードカテゴリ</param>
		private void AddUseCardWithCategory( CardCategory category )
		{
			m_Manager.AddUseCardWithCategory( category );
			// The log reads back under "useContinuouslyCardWithCategory", with the category's enum
			// name from ToString as the sub key; the color and ability helpers follow the same
			// pattern with their own keys.
			OutputLog( "AddUseCardWithCategory / " + category + " " + m_Manager.GetMissionUpdateData("useContinuouslyCardWithCategory",category.ToString()).m_Value );
		}

		/// <summary>
		/// カードの色を指定してそのカードのユニットを召喚
		/// </summary>
		private void AddSummonUnitWithColor( CardColor color )
		{
			m_Manager.AddSummonUnitWithColor( color );
			OutputLog( "AddSummonUnitWithColor / " + color + " " + m_Manager.GetMissionUpdateData("summonUnitWithColor",color.ToString()).m_Value );
		}

		/// <summary>
		/// 特定の効果の発動記録
		/// </summary>
		private void AddUseAbility( ServerUnitLabelDefine.SpEffectLabel label )
		{
			m_Manager.AddUseAbility( label );
			// The sub key comes from MissionDefine.ABILITY_NAME_LIST, indexed by the label's
			// integer value. That list's order therefore has to follow the SpEffectLabel enum, and
			// a label whose value is past the end of the list makes this line throw.
			OutputLog( "AddUseAbility / " + label + " " + m_Manager.GetMissionUpdateData("useAbility",MissionDefine.ABILITY_NAME_LIST[(int)label]).m_Value );
		}

		/// <summary>
		/// 指定ユニットのbpチェック
		/// </summary>
		/// <param name="bp">BP</param>
		private void SetUnitBP( int bp )
		{
			// Reads the stored value before the update, treating a missing entry as 0. The log
			// below then fires only when SetUnitBP changed it: stored 1 and still 1 after the call
			// gives no log, while 1 becoming 2 logs 2.
			int count = (m_Manager.GetMissionUpdateData( "getUnitBp", string.Empty ) != null ) ? m_Manager.GetMissionUpdateData( "getUnitBp", string.Empty ).m_Value : 0 ;
			m_Manager.SetUnitBP( bp );
			if ( m_Manager.GetMissionUpdateData( "getUnitBp", string.Empty ).m_Value != count )
			{
				OutputLog("SetUnitBP / " + m_Manager.GetMissionUpdateData( "getUnitBp", string.Empty ).m_Value );
			}
		}

		/// <summary>
		/// CPチェック
		/// </summary>
		/// <param name="cp">CP</param>
		private void SetCp( int cp )
		{
			// Same before-and-after comparison as SetUnitBP, on the "storeCp" entry.
			int count = (m_Manager.GetMissionUpdateData( "storeCp", string.Empty ) != null ) ? m_Manager.GetMissionUpdateData( "storeCp", string.Empty ).m_Value : 0 ;
			m_Manager.SetStoreCP( cp );
			if ( m_Manager.GetMissionUpdateData( "storeCp", string.Empty ).m_Value != count )
			{
				OutputLog( "SetStoreCP / " + m_Manager.GetMissionUpdateData( "storeCp", string.Empty ).m_Value );
			}
		}

		void AddDoDamageInOneTurn(int damage)
		{
			// These one-turn helpers log the incoming amount before forwarding it, not a stored
			// total, since they read nothing back from the manager.
			OutputLog( "AddDoDamageInOneTurn / " + damage );
			m_Manager.AddDoDamageInOneTurn(damage);
		}

		void AddDrawCardInOneTurn(int num)
		{
			OutputLog( "AddDrawCardInOneTurn / " + num );
			m_Manager.AddDrawCardInOneTurn(num);
		}

		void AddDoAttacksInOneTurn(int num)
		{
			OutputLog( "AddDoAttacksInOneTurn / " + num );
			m_Manager.AddDoAttacksInOneTurn(num);
		}


		void OutputLog( string str )
		{
		}
		#endregion
	}
}
