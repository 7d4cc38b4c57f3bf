/// <summary>
/// ServerCardInfoサーバー情報クラス
/// </summary>
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server
{
	/// <summary>
	/// サーバー情報：カード
	/// </summary>
	[System.Serializable]
	public class ServerCardInfo
	{
		/// <summary>
		/// Position key inside a hand. ServerHandInfo.AddCard overwrites it from the hand's own
		/// counter, and the hand's GetCard, ExtractCard and GetOverrideCards match cards by it.
		/// </summary>
		private int m_Index = default( int );
		private Turn m_Turn = default( Turn );
		private int m_CardId = default( int );
		/// <summary>
		/// Current play cost. StateUpdate and StateUpdateTriggerZoneCard recompute it from
		/// BaseCardInfo.Cost, so a value given to SetCost lasts only until the next update.
		/// </summary>
		private int m_Cost = default( int );
		private int m_Lv = default( int );
		/// <summary>
		/// m_IsSummons, m_IsTriggerZoneSet, m_IsDiscard and m_IsUse are all rewritten by
		/// StateUpdate for the owner's current CP, field and trigger zone.
		/// </summary>
		private bool m_IsSummons = default( bool );
		private bool m_IsTriggerZoneSet = default( bool );
		private bool m_IsDiscard = default( bool );
		private bool m_IsUse = default( bool );
		private ServerBaseCardInfo m_BaseCardInfo = default( ServerBaseCardInfo );
		private bool m_IsGold = default( bool );
		private bool m_IsToken = default( bool );
		private bool m_IsExclusion = default( bool );
		private bool m_IsConditionOver = default( bool );
		private bool m_IsSeal = default( bool );
		private bool m_IsActivate = default( bool );
		private int m_ActivationCount = default( int );

		/// <summary>
		/// SetEvolutionList and SetOverrideList copy items into these list objects. StateUpdate
		/// instead swaps in the list objects returned by the field or hand, so a reference to the
		/// old list stops tracking the card.
		/// </summary>
		private List<int> m_EvolutionList = new List<int>();
		private List<int> m_OverrideList = new List<int>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ServerCardInfo( Turn turn, CardID cardId, int index, CardHandle cardHandle, bool isGold )
		{
			// The wrapper is built from the database entry for this cardId, and its CardId is set
			// further down. Cost and ActivationCount are read from this wrapper, not from the raw
			// entry.
			m_BaseCardInfo = new ServerBaseCardInfo( General.BaseCardInfoDB.GetInfo( cardId ) );
			// The int CardId is taken from ValForArt, so it can differ from BaseCardInfo.CardId.
			// ServerHandInfo.SetCardList keeps only cards whose int CardId is above 0.
			m_CardId = (int)cardId.ValForArt;
			m_Index = index;
			CardHandle = cardHandle;
			m_Turn = turn;
			// Starts at the undiscounted base cost; StateUpdate later recomputes it with any
			// trigger-zone discount.
			m_Cost = m_BaseCardInfo.Cost;
			m_Lv = 1;
			m_IsSummons = false;
			m_IsTriggerZoneSet = false;
			m_IsDiscard = false;
			m_IsUse = false;
			m_IsGold = isGold;
			m_IsToken = false;
			m_IsExclusion = false;
			m_IsConditionOver = false;
			m_IsSeal = false;
			// A new card starts active, the same value Init restores.
			m_IsActivate = true;

			m_BaseCardInfo.CardId = cardId;
			// Activation lowers this count by one on each call, starting from the base card's
			// value.
			m_ActivationCount = m_BaseCardInfo.ActivationCount;
		}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		protected ServerCardInfo( ServerCardInfo src )
		{
			// Copy also takes the source's BaseCardInfo reference. The next line replaces it with
			// a new wrapper from the database, so the clone and the source do not share that
			// object.
			Copy( src );
			m_BaseCardInfo = new ServerBaseCardInfo( General.BaseCardInfoDB.GetInfo( src.m_BaseCardInfo.CardId ) );
			m_BaseCardInfo.CardId = src.m_BaseCardInfo.CardId;
		}

		/// <summary> インデックス設定 </summary>
		public void SetIndex( int value ) { m_Index = value; }
		/// <summary> インデックス取得 </summary>
		public int Index { get { return m_Index; } }

		/// <summary> カードハンドル取得 </summary>
		public CardHandle CardHandle { get; private set; }

		/// <summary> ターン設定 </summary>
		public void SetTurn( Turn value ) { m_Turn = value; }
		/// <summary> ターン取得 </summary>
		public Turn Turn { get { return m_Turn; } }

		/// <summary> カードID設定 </summary>
		public void SetCardId( int value ) { m_CardId = value; }
		/// <summary> カードID取得 </summary>
		public int CardId { get { return m_CardId; } }

		/// <summary> コスト設定 </summary>
		public void SetCost( int value ) { m_Cost = value; }
		/// <summary> コスト取得 </summary>
		public int Cost { get { return m_Cost; } }

		/// <summary> 能力値レベル設定 </summary>
		public void SetLv( int value ) { m_Lv = value; }
		/// <summary> 能力値レベル取得 </summary>
		public int Lv { get { return m_Lv; } }

		/// <summary> 召喚可能フラグ設定 </summary>
		public void SetIsSummons( bool value ) { m_IsSummons = value; }
		/// <summary> 召喚可能フラグ取得 </summary>
		public bool IsSummons { get { return m_IsSummons; } }

		/// <summary> トリガーゾーンセット可能フラグ設定 </summary>
		public void SetIsTriggerZoneSet( bool value ) { m_IsTriggerZoneSet = value; }
		/// <summary> トリガーゾーンセット可能フラグ取得 </summary>
		public bool IsTriggerZoneSet { get { return m_IsTriggerZoneSet; } }

		/// <summary> 破棄可能フラグ設定 </summary>
		public void SetIsDiscard( bool value ) { m_IsDiscard = value; }
		/// <summary> 破棄可能フラグ取得 </summary>
		public bool IsDiscard { get { return m_IsDiscard; } }

		/// <summary> 使用可能フラグ設定 </summary>
		public void SetIsUse( bool value ) { m_IsUse = value; }
		/// <summary> 使用可能フラグ取得 </summary>
		public bool IsUse { get { return m_IsUse; } }

		/// <summary> 進化先カードリスト設定 </summary>
		public void SetEvolutionList( List<int> value )
		{
			m_EvolutionList.Clear();
			for( int iLoopOverrideCard = 0; iLoopOverrideCard < value.Count; ++iLoopOverrideCard )
			{
				m_EvolutionList.Add( value[ iLoopOverrideCard ] );
			}
		}
		/// <summary> 進化先カードリスト取得 </summary>
		public List<int> EvolutionList { get { return m_EvolutionList; } }

		/// <summary> オーバーライド先カードリスト設定 </summary>
		public void SetOverrideList( List<int> value )
		{
			m_OverrideList.Clear();
			for( int iLoopOverrideCard = 0; iLoopOverrideCard < value.Count; ++iLoopOverrideCard )
			{
				m_OverrideList.Add( value[ iLoopOverrideCard ] );
			}
		}
		/// <summary> オーバーライド先リスト取得 </summary>
		public List<int> OverrideList { get { return m_OverrideList; } }

		/// <summary> ベースカード情報設定 </summary>
		public void SetBaseCardInfo( ServerBaseCardInfo value ) { m_BaseCardInfo = value; }
		/// <summary> ベースカード情報取得 </summary>
		public ServerBaseCardInfo BaseCardInfo { get { return m_BaseCardInfo; } }

		/// <summary> ゴールドカードフラグ設定 </summary>
		public void SetIsGold( bool value ) { m_IsGold = value; }
		/// <summary> ゴールドカードフラグ取得 </summary>
		public bool IsGold { get { return m_IsGold; } }

		/// <summary> トークンフラグ設定 </summary>
		public void SetIsToken( bool value ) { m_IsToken = value; }
		/// <summary> トークンフラグ取得 </summary>
		public bool IsToken { get { return m_IsToken; } }

		/// <summary> 除外フラグ設定 </summary>
		public void SetIsExclusion( bool value ) { m_IsExclusion = value; }
		/// <summary> 除外フラグ取得 </summary>
		public bool IsExclusion { get { return m_IsExclusion; } }

		/// <summary> 発動条件クリアフラグを取得 </summary>
		public bool IsConditionOver { get { return m_IsConditionOver; } }
		/// <summary> 発動条件クリアフラグを設定 </summary>
		public void SetConditionOver( bool sw ) { m_IsConditionOver = sw; }

		/// <summary> 封呪フラグ設定 </summary>
		public void SetIsSeal( bool value ) { m_IsSeal = value; }
		/// <summary> 封呪フラグ取得 </summary>
		public bool IsSeal { get { return m_IsSeal; } }

		/// <summary> アクティブフラグ設定 </summary>
		public void SetIsActivate( bool value ) { m_IsActivate = value; }
		/// <summary> アクティブフラグ取得 </summary>
		public bool IsActivate { get { return m_IsActivate; } }

		/// <summary> 発動回数を減らす </summary>
		public void Activation() { --m_ActivationCount; }
		/// <summary> 発動回数を取得 </summary>
		public int ActivationCount { get { return m_ActivationCount; } }

		/// <summary>
		/// コピー
		/// </summary>
		/// <param name="_param">取得コピー対象</param>
		public void Copy( ServerCardInfo _param )
		{
			// Scalar fields and the two index lists are copied by value. CardHandle, which
			// identifies the card in hand, cemetery and field lookups, is copied as is.
			// BaseCardInfo is copied as a reference.
			this.SetIndex( _param.Index );
			this.SetTurn( _param.Turn );
			this.SetCardId( _param.CardId );
			this.SetCost( _param.Cost );
			this.SetLv( _param.Lv );
			this.SetIsSummons( _param.IsSummons );
			this.SetIsTriggerZoneSet( _param.IsTriggerZoneSet );
			this.SetIsDiscard( _param.IsDiscard );
			this.SetIsUse( _param.IsUse );
			this.SetEvolutionList( _param.EvolutionList );
			this.SetOverrideList( _param.OverrideList );
			this.SetIsGold( _param.IsGold );
			this.SetIsToken( _param.IsToken );
			this.SetIsExclusion( _param.IsExclusion );
			this.SetConditionOver( _param.IsConditionOver );
			this.SetIsSeal( _param.IsSeal );
			this.SetIsActivate( _param.IsActivate );

			this.CardHandle = _param.CardHandle;
			m_BaseCardInfo = _param.BaseCardInfo;
			m_ActivationCount = _param.ActivationCount;
		}

		/// <summary>
		/// ターンが開始された時に初期化する
		/// </summary>
		public void Init( bool isToken )
		{
			// Resets only per-turn state. Index, turn, cost, card IDs, gold flag, the two lists,
			// BaseCardInfo and ActivationCount keep their values.
			m_Lv = 1;
			m_IsSummons = false;
			m_IsTriggerZoneSet = false;
			m_IsDiscard = false;
			m_IsUse = false;
			m_IsToken = isToken;
			m_IsExclusion = false;
			m_IsConditionOver = false;
			m_IsSeal = false;
			m_IsActivate = true;
		}

		/// <summary>
		/// 状態を更新
		/// </summary>
		public virtual void StateUpdate( ServerPlayerInfo player )
		{
			// The discount applies only to Monster and EvoMonster cards whose element the trigger
			// zone reports as able to lower cost.
			bool cindDownFlg = false;

			if( m_BaseCardInfo.Category == CardCategory.Monster || m_BaseCardInfo.Category == CardCategory.EvoMonster )
			{
				if( player.TriggerZoneInfo.CanCostDown( m_BaseCardInfo.Element ) )
				{
					cindDownFlg = player.TriggerZoneInfo.CanCostDown( m_BaseCardInfo.Element );
				}
			}
			// The discount is 1 and the result never goes below 0. Example: base cost 3 with a
			// discount gives 2; base cost 0 with a discount gives max(0, -1) = 0.
			m_Cost = UnityEngine.Mathf.Max( 0, m_BaseCardInfo.Cost - ( cindDownFlg ? 1 : 0 ) );

			// One CP check decides summoning, use and evolution. Example: 2 CP against a cost of 2
			// passes; against a cost of 3 it fails.
			bool b = ( player.Cp >= m_Cost );

			// Only Monster cards (not EvoMonster) can be summoned, and only while the field holds
			// fewer than NumMaxUnit units.
			m_IsSummons = ( b && player.FieldInfo.UnitList.Count < BattleDefine.NumMaxUnit && m_BaseCardInfo.Category == CardCategory.Monster );
			// Every category except Joker may go to the trigger zone when the zone has room.
			// Discarding is always allowed.
			m_IsTriggerZoneSet = ( m_BaseCardInfo.Category != CardCategory.Joker && player.TriggerZoneInfo.CanAddTriggerCard() );
			m_IsDiscard = true;
			m_IsUse = b;

			// オーバーライド
			m_OverrideList.Clear();
			// Only Monster and EvoMonster cards get override candidates: other hand cards with the
			// same base card ID below max level. For any other category the list cleared above
			// stays empty.
			if( m_BaseCardInfo.Category == CardCategory.Monster || m_BaseCardInfo.Category == CardCategory.EvoMonster ) {
				m_OverrideList = player.HandInfo.GetOverrideCards( this );
			}

			// 進化
			m_EvolutionList.Clear();
			// Evolution targets are listed only for an affordable EvoMonster. They are the indexes
			// of field units of the same element whose category is Monster or EvoMonster.
			if( b && m_BaseCardInfo.Category == CardCategory.EvoMonster ) {
				m_EvolutionList = player.FieldInfo.GetEvolutionUnitIndexList( m_BaseCardInfo.Element );
			}
		}

		/// <summary>
		/// トリガーゾーン上にあるカードの状態更新
		/// </summary>
		/// <param name="player">プレイヤーインフォ</param>
		public virtual void StateUpdateTriggerZoneCard( ServerPlayerInfo player )
		{
			// CP消費計算
			m_Cost = m_BaseCardInfo.Cost;

			// The trigger-zone cost is the plain base cost, with no discount. An Intercept card is
			// usable only when CP covers it and it is Colorless or a same-element Monster or
			// EvoMonster is on the field.
			if( m_BaseCardInfo.Category == CardCategory.Intercept )
			{
				m_IsUse = 
				(
					// CPが足りているかどうか
					( player.Cp >= m_Cost ) &&
					// 無色または同エレメント
					( m_BaseCardInfo.Element == CardColor.Colorless || player.FieldInfo.GetEvolutionUnitIndexList( m_BaseCardInfo.Element ).Count > 0 )
				);
			}
			else
			{
				// Trigger-zone cards of every category other than Intercept are always usable.
				m_IsUse = true;
			}
		}

		/// <summary>
		/// レベル値を増加
		/// </summary>
		/// <param name="value">増加値</param>
		public void LvUp( int value ) { m_Lv = UnityEngine.Mathf.Min( 3, m_Lv + value ); }

		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns>クローンオブジェクト</returns>
		public virtual ServerCardInfo DeepCopy()
		{
			// The method is virtual so that the hand and cemetery copy constructors, which call
			// DeepCopy, rebuild a ServerJokerCardInfo as a joker through its override.
			return new ServerCardInfo(this);
		}
	}
}
