/*
 * Represents a joker card in hand. It is built as a normal card, then its base card info is
 * rewritten from the joker database entry chosen by joker ID and custom ID. Its state update
 * ignores summoning, the trigger zone, overrides and evolution. It allows use when CP covers the
 * cost and records whether the joker's activation condition fails. Cloning reruns the constructor
 * with the stored original card ID and then copies the source's state over it.
 */
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server{
	
	[System.Serializable]
	public class ServerJokerCardInfo : ServerCardInfo{
		
		// ジョーカーの情報
		private int m_JokerID;
		private int m_JokerCustomID;
		/// <summary>
		/// The CardID passed in is kept so the copy constructor can rerun this constructor with the
		/// same arguments.
		/// </summary>
		private CardID m_OriginalCardID;
		private static readonly int JokerCardId = 100000;
		
		
		public ServerJokerCardInfo( Turn turn, CardID cardId, int index, int jokerId, int customId,  CardHandle cardHandle ) :base( turn , cardId , index , cardHandle , false )
		{
			// 使用するジョーカーの情報
			this.m_JokerID = jokerId;
			this.m_JokerCustomID = customId;
			this.m_OriginalCardID = cardId;
			// Every replacement value below (element, cost, name, caption, ability, texture) comes
			// from this joker entry.
			var info = General.JokerCardInfoDB.GetCustomInfo( jokerId , customId );

			// 変更適用
			this.BaseCardInfo.CardId = new CardID( (uint)(JokerCardId + this.m_JokerID * 10 + this.m_JokerCustomID), false );	// カードIDを書き換える
			// The card ID written just above is 100000 + jokerId*10 + customId; for example,
			// jokerId 3 and customId 2 give 100032. The category is then forced to Joker, which
			// the cemetery, hand and card state code test for.
			BaseCardInfo.Category = CardCategory.Joker;
			BaseCardInfo.Element = info.Element;
			BaseCardInfo.Cost = info.Cost;
			BaseCardInfo.Name = info.JokerName;
			BaseCardInfo.Text = info.BattleCaption;
			BaseCardInfo.Abilities = new List<string>(){ info.AbilityName };
			BaseCardInfo.TextureFileName = info.TextureFileName;
			
			// CP消費計算
			SetCost( info.Cost );
		}
		
		/// <summary>
		/// Runs the normal constructor with the source's stored arguments, then Copy overwrites the
		/// state, including BaseCardInfo and ActivationCount, with the source's values.
		/// </summary>
		protected ServerJokerCardInfo( ServerJokerCardInfo src ) : this( src.Turn , src.m_OriginalCardID , src.Index , src.m_JokerID , src.m_JokerCustomID , src.CardHandle )
		{
			Copy( src );
			SetEvolutionList( src.EvolutionList );
			SetOverrideList( src.OverrideList );
		}
		
		// ジョーカーのID取得
		public int JokerID{ get {return this.m_JokerID;} }
		public int JokerCustomID{ get {return this.m_JokerCustomID;} }
		
		/// <summary>
		/// Uses the cost set from the joker entry, with no trigger-zone discount. It empties both
		/// candidate lists and sets IsConditionOver to true when AbilityManager reports the joker's
		/// activation condition as not met.
		/// </summary>
		public override void StateUpdate( ServerPlayerInfo player )
		{
			// 使用可能状態確認
			bool b = ( player.Cp >= Cost );
			
			// 他のフラグは false
			SetIsSummons( false );
			SetIsTriggerZoneSet( false );
			SetIsDiscard( true );
			SetIsUse( b );
			SetOverrideList( new List< int >() );
			SetEvolutionList( new List< int >() );

			// 発動条件チェック
			this.SetConditionOver( !( BattleServer.Instance.AbilityManager.CheckJokerActivateCondition( player , BaseCardInfo ) ) );
		}
		
		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns>クローンオブジェクト</returns>
		public override ServerCardInfo DeepCopy()
		{
			// Overrides the base clone so copies made through DeepCopy stay jokers.
			return new ServerJokerCardInfo( this );
		}
	}
}
