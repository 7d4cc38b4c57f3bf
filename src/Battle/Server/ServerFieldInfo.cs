/// <summary>
/// ServerFieldInfoサーバー情報クラス
/// </summary>
using System.Collections.Generic;
using System.Linq;

namespace Battle.Server
{
	/// <summary>
	/// サーバー情報：フィールド
	/// </summary>
	[System.Serializable]
	public class ServerFieldInfo
	{
		private List<ServerUnitInfo> m_UnitList = new List<ServerUnitInfo>();
		/// <summary>
		/// Next unit index. It only increases, so an index is never reused on this field even after
		/// its unit leaves. Example: units 0 and 1 are placed, 0 is removed, and the next unit is
		/// 2.
		/// </summary>
		private int m_Index = default( int );

		/// <summary>
		/// 空のコンストラクタ
		/// </summary>
		public ServerFieldInfo()
		{
			m_Index = 0;
		}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		public ServerFieldInfo( ServerFieldInfo src )
		{
			m_Index = src.m_Index;
			for( int iLoopUnit = 0; iLoopUnit < src.m_UnitList.Count; ++iLoopUnit )
			{
				// Each unit is rebuilt through ServerUnitInfo's copy constructor instead of
				// sharing the source's objects.
				m_UnitList.Add( new ServerUnitInfo( src.m_UnitList[ iLoopUnit ] ) );
			}
		}

		/// <summary> ユニットリスト設定 </summary>
		public void SetUnitList( List<ServerUnitInfo> value )
		{
			// Stores the given unit references directly, without copying them or changing m_Index.
			m_UnitList.Clear();
			for( int loopUnit = 0; loopUnit < value.Count; ++loopUnit )
			{
				m_UnitList.Add( value[ loopUnit ] );
			}
		}
		/// <summary> ユニットリスト取得 </summary>
		public List<ServerUnitInfo> UnitList { get { return m_UnitList; } }

		/// <summary>
		/// 状態を更新
		/// </summary>
		public void StateUpdate()
		{
			foreach( ServerUnitInfo unit in m_UnitList )
			{
				unit.StateUpdate();
			}
		}

		/// <summary>
		/// ユニットのBPを回復
		/// </summary>
		/// <param name="checkDead">死亡チェックをするか</param>
		public void AllUnitBpRecovery( bool checkDead = true ) 
		{
			foreach( ServerUnitInfo unit in m_UnitList )
			{
				unit.Recovery( checkDead );
			}
		}

		/// <summary>
		/// ユニットのアクティブ状態をターン開始時に復帰
		/// </summary>
		public void AllUnitActivateRecovery() 
		{
			foreach( ServerUnitInfo unit in m_UnitList )
			{
				// ターン開始時にアクティブへ戻らない状態異常が無ければアクティブにする
				if( unit.FindSpEffect( ServerUnitLabelDefine.SpEffectLabel.NoTurnstartActiveRefresh ) == null )
				{
					unit.SetActivate( true );
				}
			}
		}

		/// <summary>
		/// ユニットの召喚直後状態を解除
		/// </summary>
		public void AllUnitSummonsBuzzRecovery() 
		{
			foreach( ServerUnitInfo unit in m_UnitList )
			{
				unit.SetIsSummonsBuzz( false );
			}
		}

		/// <summary>
		/// ユニットを出撃させる
		/// </summary>
		/// <param name="card">カード情報</param>
		/// <returns>出撃させたユニット / 失敗した場合は null</returns>
		public ServerUnitInfo UnitDrive( Turn turn , ServerCardInfo card )
		{
			// Returns null for a null card or a full field (NumMaxUnit units); m_Index is not
			// advanced in either case.
			if( card == null )
			{
				return null;
			}

			if( m_UnitList.Count >= BattleDefine.NumMaxUnit )
			{
				return null;
			}

			ServerUnitInfo unit = null;
			unit = new ServerUnitInfo( turn , card , m_Index++ );
			m_UnitList.Add( unit );

			return unit;
		}

		/// <summary>
		/// ユニットを進化させる
		/// </summary>
		/// <param name="baseUnitIndex">ベースのユニット</param>
		/// <param name="card">カード情報</param>
		/// <returns>進化させたユニット</returns>
		public ServerUnitInfo UnitEvolve( Turn turn, int baseUnitIndex , ServerCardInfo card )
		{
			// baseUnitIndex must be present on the field. If it is not, the list position stays -1
			// and the list access below throws.
			int baseUnitListIndex = -1;
			ServerUnitInfo unit = null;
			int max = m_UnitList.Count;

			for( int i = 0; i < max; ++i )
			{
				if( m_UnitList[i].Index == baseUnitIndex )
				{
					baseUnitListIndex = i;
				}
			}

			// The old unit's abilities are removed before it is replaced, so none stay registered
			// for a unit that has left the field.
			BattleServer.Instance.AbilityManager.RemoveUnitAbility( m_UnitList[baseUnitListIndex] );
			// The evolved unit gets a fresh unit index, not the base unit's, but takes the base
			// unit's list position, so field order is kept.
			unit = new ServerUnitInfo( turn, card, m_Index++ );
			unit.SetActivate( m_UnitList[baseUnitListIndex].Activate ); // アクティブ状態は進化前の状態を引き継ぐ
			unit.SetIsSummonsBuzz( false ); // 召喚ブザー状態は引き継がない
			m_UnitList[baseUnitListIndex] = null;
			m_UnitList[baseUnitListIndex] = unit;

			return unit;
		}

		/// <summary>
		/// ユニットを確認
		/// </summary>
		/// <param name="unitIndex">ユニットインデックス</param>
		/// <returns>ユニットInfo</returns>
		public ServerUnitInfo GetUnit( int unitIndex )
		{
			foreach( ServerUnitInfo unit in m_UnitList )
			{
				if( unit.Index == unitIndex )
				{
					return unit;
				}
			}
			return null;
		}

		/// <summary>
		/// ユニットを確認
		/// </summary>
		/// <param name="cardHandle">カードハンドル</param>
		/// <returns>ユニットInfo</returns>
		public ServerUnitInfo GetUnit( CardHandle cardHandle )
		{
			foreach( ServerUnitInfo unit in m_UnitList )
			{
				if( unit.CardHandle == cardHandle )
				{
					return unit;
				}
			}
			return null;
		}

		/// <summary>
		/// フィールドのユニットを返す
		/// </summary>
		/// <param name="index">順列インデックス</param>
		/// <returns>ユニット情報</returns>
		public ServerUnitInfo GetUnitForListIndex( int index )
		{
			// Looks up by list position, not by unit index. Positions past the end return null.
			if( index >= m_UnitList.Count )
			{
				return null;
			}

			return m_UnitList[index];
		}
	
		/// <summary>
		/// エレメントを指定して進化可能なユニットを取得
		/// </summary>
		/// <param name="element">エレメント</param>
		/// <returns>ユニットリスト</returns>
		public List<int> GetEvolutionUnitIndexList( Alralin.Modules.StaticData.Types.CardColor element )
		{
			// Card state updates use this for evolution targets and for the Intercept element
			// check. Only Monster and EvoMonster units of the given element count.
			List<int> retList = new List<int>();
			foreach( ServerUnitInfo unit in m_UnitList )
			{
				if( unit.CardInfo.BaseCardInfo.Element == element &&
					(unit.CardInfo.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Monster ||
					unit.CardInfo.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.EvoMonster) )
				{
					retList.Add( unit.Index );
				}
			}
			return retList;
		}

		/// <summary>
		/// ブロック可能なユニットを取得
		/// </summary>
		/// <returns>ユニットインデックスリスト</returns>
		public List<int> GetBlockUnitList()
		{
			List<int> retList = new List<int>();

			foreach( ServerUnitInfo unit in m_UnitList )
			{
				if( unit.IsBlock )
				{
					retList.Add( unit.Index );
				}
			}

			return retList;
		}

		/// <summary>
		/// ユニットをフィールドから抽出
		/// </summary>
		/// <param name="index">ユニットインデックス</param>
		public ServerUnitInfo ExtractUnit( int index )
		{
			foreach( ServerUnitInfo unit in m_UnitList )
			{
				if( unit.Index == index )
				{
					// Abilities are removed before the unit leaves the list. Returning right after
					// Remove keeps the foreach from moving on over the changed list.
					BattleServer.Instance.AbilityManager.RemoveUnitAbility( unit );
					m_UnitList.Remove( unit );
					return unit;
				}
			}

			return null;
		}

		/// <summary>
		/// フィールド内のユニットにブロック可能な状態が有るかチェック
		/// </summary>
		/// <returns>true:有, false:無</returns>
		public bool IsUnitCanBlock()
		{
			foreach( ServerUnitInfo c in m_UnitList )
			{
				if( c.IsBlock )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 死亡ユニットを返す
		/// </summary>
		/// <returns>死亡ユニット</returns>
		public List<ServerUnitInfo> GetDeadUnits()
		{
			// Units are marked dead first, so a unit whose BP dropped to 0 is included even if it
			// was not flagged yet.
			DeadCheck();

			return m_UnitList.Where( unit => unit.IsDead )
							.ToList();
		}

		/// <summary>
		/// 死亡したユニットを除外する
		/// </summary>
		public void RemoveDeadUnits()
		{
			DeadCheck();

			// Stepping i back after a removal re-checks the item that shifted into slot i.
			// Example: with [A dead, B dead], i=0 removes A, i returns to 0, and B is then
			// removed.
			for( int i = 0; i < m_UnitList.Count; ++i )
			{
				if( m_UnitList[i].IsDead )
				{
					BattleServer.Instance.AbilityManager.RemoveUnitAbility( m_UnitList[i] );
					m_UnitList.Remove( m_UnitList[i] );
					--i;
				}
			}
		}

		/// <summary>
		/// 指定した死亡したユニットを除外する
		/// </summary>
		public void RemoveDeadUnit( ServerUnitInfo unit )
		{
			DeadCheck();

			if( unit.IsDead )
			{
				BattleServer.Instance.AbilityManager.RemoveUnitAbility( unit );
				m_UnitList.Remove( unit );
			}
		}

		/// <summary>
		/// ユニットリスト内の死亡ユニットの設定
		/// </summary>
		private void DeadCheck()
		{
			// Marks any unit with GetBp(true) at 0 or below as dead. This method never clears the
			// flag.
			for( int i = 0; i < m_UnitList.Count; ++i )
			{
				if( !m_UnitList[i].IsDead && m_UnitList[i].GetBp( true ) <= 0 )
				{
					m_UnitList[i].SetIsDead( true );
				}
			}
		}

		/// <summary>
		/// カードハンドルからユニットインデックスを確認
		/// </summary>
		/// <param name="cardHandle">カードハンドル</param>
		/// <returns>ユニットインデックス / 見つからない場合は -1</returns>
		public int GetUnitIndex( CardHandle cardHandle )
		{
			ServerUnitInfo unit = GetUnit( cardHandle );
			if( unit != null )
			{
				return unit.Index;
			}
			return -1;
		}

		/// <summary>
		/// ユニットインデックスからカードハンドルを確認
		/// </summary>
		public CardHandle GetUnitCardHandle( int unitIndex )
		{
			ServerUnitInfo unit = GetUnit( unitIndex );
			if( unit != null )
			{
				return unit.CardHandle;
			}
			// CardHandle.None stands for "no unit with that index".
			return CardHandle.None;
		}
	}
}
