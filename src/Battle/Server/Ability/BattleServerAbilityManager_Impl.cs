/*
 * Adds to the partial BattleServerAbilityManager class the zone-moving helpers and a set of
 * ability effect handlers. Each handler reads integer settings from efficacy.EfficacyParams,
 * gathers cards or units from the players' zones, and then changes BP or CP or moves cards through
 * the helpers for drawing, hand, deck, trigger zone and cemetery. The helpers change the
 * ServerPlayerInfo state and queue an action on BattleServer.Instance.ActionManagerServer that
 * describes the change. Shared fields drive the flow: m_IsCheckOnly makes the helpers report
 * whether an effect could apply without changing anything, TarUnitList, TarCardList and
 * m_tarPlayer1 carry targets chosen earlier, and m_CurrentTask is the tail that new server tasks
 * are chained behind.
 */
using Alralin.Modules.StaticData.Types;
using System.Collections.Generic;

//==================================================================================
//
//		BattleServerAbilityが複雑すぎるので分離
//
//==================================================================================
namespace Battle.Server.Ability
{
    public partial class BattleServerAbilityManager
    {
        /// <summary>
        /// ドロー情報リスト取得
        /// </summary>
        /// <returns></returns>
        List< ServerCardInfo > GetDrawCardList( AblInfo ablInfo, ServerPlayerInfo player, CardCategory cate, CardColor elem, int num )
        {
            // Draws up to num cards for the player, filtered by category and element, where a
            // Dummy value means that filter is unused; the player's draw method chosen depends on
            // which filters are set.
            List< ServerCardInfo > drawList = new List<ServerCardInfo>();

            // Both a missing player and check-only mode give back an empty list, so callers cannot
            // tell them apart by the result and nothing is drawn or queued.
            if ( player == null ){ return drawList; }
            if ( m_IsCheckOnly ){ return drawList; }

            // The action for the used card is queued before the draw, even when the filtered draw
            // finds nothing.
            AddAction( player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None );

            // Both filters Dummy means a plain draw; with one of them Dummy, only the other one
            // filters; with neither Dummy, both filters apply together.
            if( cate == CardCategory.Dummy && elem == CardColor.Dummy )
            {
                drawList = player.DrawCard( num );
            }
            else if( cate == CardCategory.Dummy )
            {
                drawList = player.DrawCardByElement( elem, num );
            }
            else if( elem == CardColor.Dummy )
            {
                drawList = player.DrawCardByCategory( cate, num );
            }
            else
            {
                drawList = player.DrawCardByCategory_Element( cate, elem, num );
            }

            return drawList;
        }

        /// <summary>
        /// ドロー情報リスト取得
        /// </summary>
        /// <returns></returns>
        List< ServerCardInfo > GetDrawCardList( AblInfo ablInfo, ServerPlayerInfo player, CardCategory cate, CardRace race, int num )
        {
            // Same scheme as the category/element overload, but with race as the second filter: a
            // Dummy value switches that filter off.
            List< ServerCardInfo > drawList = new List<ServerCardInfo>();

            if ( player == null ){ return drawList; }
            if ( m_IsCheckOnly ){ return drawList; }

            AddAction( player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None );

            // For example, cate Dummy with race set selects DrawCardByRace(race, num).
            if( cate == CardCategory.Dummy && race == CardRace.Dummy )
            {
                drawList = player.DrawCard( num );
            }
            else if( cate == CardCategory.Dummy )
            {
                drawList = player.DrawCardByRace( race, num );
            }
            else if( race == CardRace.Dummy )
            {
                drawList = player.DrawCardByCategory( cate, num );
            }
            else
            {
                drawList = player.DrawCardByCategory_Race( cate, race, num );
            }

            return drawList;
        }


        /// <summary>
        /// ドロー情報リスト取得
        /// </summary>
        /// <returns></returns>
        List< ServerCardInfo > GetDrawCardList( AblInfo ablInfo, ServerPlayerInfo player, CardColor elem, CardRace race, int num )
        {
            // Element/race variant: the three-filter overload calls it once category is Dummy.
            List< ServerCardInfo > drawList = new List<ServerCardInfo>();

            if ( player == null ){ return drawList; }
            if ( m_IsCheckOnly ){ return drawList; }


            AddAction( player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None );

            // As in the other overloads, a Dummy value drops that filter, and only the remaining
            // one picks the draw method.
            if( elem == CardColor.Dummy && race == CardRace.Dummy )
            {
                drawList = player.DrawCard( num );
            }
            else if( elem == CardColor.Dummy )
            {
                drawList = player.DrawCardByRace( race, num );
            }
            else if( race == CardRace.Dummy )
            {
                drawList = player.DrawCardByElement( elem, num );
            }
            else
            {
                drawList = player.DrawCardByElement_Race( elem, race, num );
            }

            return drawList;
        }

        /// <summary>
        /// ドロー情報リスト取得
        /// </summary>
        /// <returns></returns>
        List< ServerCardInfo > GetDrawCardList( AblInfo ablInfo, ServerPlayerInfo player, CardCategory cate, CardColor elem, CardRace race, int num )
        {
            // Three-filter entry point: with all Dummy it draws plainly, with exactly one filter
            // set to Dummy it hands off to the two-filter overload for the remaining pair, and
            // with none Dummy it draws by all three.
            List< ServerCardInfo > drawList = new List<ServerCardInfo>();

            if ( player == null ){ return drawList; }
            if ( m_IsCheckOnly ){ return drawList; }

			AddAction( player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None );

			// The checks run in order, so with both category and element Dummy the category branch
			// wins and the element/race overload then applies only race.
			if( cate == CardCategory.Dummy && elem == CardColor.Dummy && race == CardRace.Dummy )
            {
                drawList = player.DrawCard( num );
            }
            else if( cate == CardCategory.Dummy )
            {
                // The two-filter overloads do their own null and check-only tests and queue their
                // own action for the used card.
                drawList = GetDrawCardList( ablInfo, player, elem, race, num );
            }
            else if( elem == CardColor.Dummy )
            {
                drawList = GetDrawCardList( ablInfo, player, cate, race, num );
            }
            else if( race == CardRace.Dummy )
            {
                drawList = GetDrawCardList( ablInfo, player, cate, elem, num );
            }
            else
            {
                drawList = player.DrawCardByCategory_Element_Race( cate, elem, race, num );
            }

            return drawList;
        }


        /// <summary>
        /// 手札に加える
        /// </summary>
        /// <returns></returns>
        bool DrawHandCard( ServerPlayerInfo player, List< ServerCardInfo > drawList )
        {
            // An empty draw list or null player counts as failure; in check-only mode a non-empty
            // list is reported as success without queuing anything.
            if( drawList.Count == 0 || player == null ) { return false; }
            if( m_IsCheckOnly ){ return true; }

            // 表示バグを防ぐためにIDなしカードを除く
            List< ServerCardInfo > cardList = new List<ServerCardInfo>();

            if( player != null )
            {
                foreach( ServerCardInfo card in drawList )
                {
                    // A card whose CardId.Val is 0 or below is left out of the queued action.
                    if( card.BaseCardInfo.CardId.Val > 0 )
                    {
                        cardList.Add( card );
                    }
                }
            }

            // アクション登録
            if( cardList.Count > 0 )
            {
                // One hand-draw action carries every card that has an ID, so clients see the whole
                // draw as one step.
                ActionInfoHandDraw actionInfo = new ActionInfoHandDraw( player.Index, cardList, player );
                BattleServer.Instance.ActionManagerServer.AddAction( actionInfo );
                return true;
            }

            // Also reached when every drawn card lacked an ID, in which case nothing is queued.
            return false;
        }



        /// <summary>
        /// 手札に加える
        /// </summary>
        /// <returns></returns>
        public bool AddHandCard( ServerPlayerInfo player, List< ServerCardInfo > selectList, int num, bool isLibraryDraw = false, bool isCemetary = false )
        {
            // Moves up to num cards from selectList into the player's hand, sends any card the
            // hand refuses to the cemetery, and queues one hand-draw action for the cards that
            // arrived.
            if( selectList.Count == 0 || player == null ) { return false; }
            if( m_IsCheckOnly ){ if( selectList.Count > 0 ){ return true; } return false; }

            // A num of 0 or below means the whole list; for example, 5 selected cards with num 2
            // handles only the first two.
            if(num <= 0){ num = selectList.Count; }

            List< ServerCardInfo > addList  = new List<ServerCardInfo>();
            List< ServerCardInfo > cemeList = new List<ServerCardInfo>();

            foreach( ServerCardInfo src_card in selectList )
            {
                // A null result means the hand did not take the card; that card is then placed in
                // the cemetery instead.
                ServerCardInfo cardInfo = player.AddCard( src_card, isLibraryDraw );
                if( cardInfo != null )
                {
                    // The new hand card is initialised with the source card's token flag, so a
                    // token stays a token after the move.
                    cardInfo.Init( src_card.IsToken );
                    addList.Add( cardInfo );
                    // 墓地からの発動の場合墓地カウント数をカウント
                    if( m_FromCemetary )
                    {
                        cemeList.Add( cardInfo );
                    }

                }
                else
                {
                    player.CemeteryAddCard( src_card );
                }

                // num counts cards that were tried, including ones sent to the cemetery, so the
                // limit covers all cards handled and not just those added.
                num--;
                if( num <= 0 ){ break; }

            }

            // アクション登録
            if(addList.Count > 0)
            {
                // Hand and unit state is refreshed before the action is queued, so the action is
                // built from the new hand.
                player.HandsAndUnitsStateUpdate();

                ActionInfoHandDraw actionInfo = new ActionInfoHandDraw( player.Index, addList, player );
                BattleServer.Instance.ActionManagerServer.AddAction( actionInfo );
                // The mission counter is updated only when cards came from the cemetery, the
                // player is this server's own player (MyPlayer), and the ability is not a joker
                // ability.
                if(cemeList.Count > 0 && BattleServer.Instance.BattleInfo.MyPlayer.Turn == player.Turn && !m_JokerAbility)
                {// 墓地回収
                    BattleServer.Instance.Mission.GetCemeteryCard( cemeList.Count );
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 手札から破棄
        /// </summary>
        /// <returns></returns>
        bool BreakHandCard( ServerPlayerInfo player, List< ServerCardInfo > selectList, int num, bool isExclusion = false )
        {
            // Discards up to num cards from the player's hand by their hand index and queues one
            // hand-break action listing the indices that were actually removed.
            if( selectList.Count == 0 ){ return false; }
            if( m_IsCheckOnly ){ if( selectList.Count > 0 ){ return true; } return false; }

            List< int > indexList  = new List< int >();

            if( player != null )
            {
                // A num of 0 or below means every selected card; the count drops for each card
                // tried, even when HandBreak returns null.
                if(num <= 0){ num = selectList.Count; }

                foreach( ServerCardInfo card in selectList )
                {
                    // isExclusion is passed to HandBreak, which controls where the discarded card
                    // ends up.
                    if(player.HandBreak( card.Index, isExclusion ) != null )
                    {
                        indexList.Add( card.Index );
                    }

                    num--;
                    if( num <= 0 ){ break; }
                }
            }

            // アクション登録
            if(indexList.Count > 0)
            {
                ActionInfoHandBreak actionInfo = new ActionInfoHandBreak( player, indexList );
                BattleServer.Instance.ActionManagerServer.AddAction( actionInfo );
                // The opponent hand-break mission count goes up only when the discarding player is
                // OpponentPlayer and the ability is not a joker ability.
                if(BattleServer.Instance.BattleInfo.OpponentPlayer.Turn == player.Turn && !m_JokerAbility)
                {// 相手の手札破棄を行わせる
                    BattleServer.Instance.Mission.OpponentHandBreak( indexList.Count );
                }
                return true;
            }

            return false;
        }


        /// <summary>
        /// デッキのカードをデッキ内リストに
        /// </summary>
        /// <returns></returns>
        bool AddDeckCard( AblInfo ablInfo, ServerPlayerInfo player, List< ServerCardInfo > selectList, int num = 0 )
        {
            // Returns up to num selected cards to the player's deck, then queues the used-card
            // action; it reports success whenever the list was non-empty and the player exists.
            if( selectList.Count == 0 || player == null ) { return false; }
            if( m_IsCheckOnly ){ if( selectList.Count > 0 ){ return true; } return false; }

            // As in the other zone helpers, 0 or below means the whole list; here every card is
            // counted, whether or not ReturnDeckCard takes it.
            if(num <= 0){ num = selectList.Count; }

            foreach( ServerCardInfo card in selectList )
            {
                player.ReturnDeckCard( card );

                num--;
                if( num <= 0 ){ break; }
            }

			AddAction( player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None );

			return true;
        }


        /// <summary>
        /// デッキのカードを破棄
        /// </summary>
        /// <returns></returns>
        bool BreakDeckCard( ServerPlayerInfo selfPlayer, ServerPlayerInfo oppoPlayer, List< ServerCardInfo > selectList, int num, bool isExclusion = false )
        {
            // Removes selected cards from one or both players' decks and returns true only if at
            // least one card was removed.
            bool res = false;

            if( selectList.Count == 0 ){ return res; }
            // Either player may be null; the call fails only when both are null.
            if( selfPlayer == null && oppoPlayer == null ){ return res; }
            if( m_IsCheckOnly ){ if( selectList.Count > 0 ){ return true; } return false; }


            // num here counts only cards that were actually removed. For example, with num 2 and a
            // list whose first card is in neither deck, the loop goes on until two cards have been
            // removed.
            if(num <= 0){ num = selectList.Count; }

            List< CardID > breakCardList = new List< CardID >();

            int selfBreakCount = 0;
            int oppoBreakCount = 0;

            foreach( ServerCardInfo card in selectList )
            {
                bool isUpdate = false;

                if( selfPlayer != null )
                {
                    // The same card is tried against each deck, and each player's counter goes up
                    // when its own deck lost it.
                    if( DeleteDeckCard( selfPlayer, card, isExclusion ) )
                    {
                        selfBreakCount ++;
                        isUpdate = true;
                    }
                }

                if( oppoPlayer != null )
                {
                    if( DeleteDeckCard( oppoPlayer, card, isExclusion ) )
                    {
                        oppoBreakCount ++;
                        isUpdate = true;
                    }
                }


                // A card removed from both decks still adds one CardId and uses up one unit of
                // num.
                if( isUpdate )
                {
                    breakCardList.Add( card.BaseCardInfo.CardId );

                    num--;
                    if( num <= 0 ){ break; }
                }
            }

            // アクション登録
            if( breakCardList.Count > 0 )
            {
                // Exclusion removals queue a count-based action with both players' totals, while
                // normal removals queue the list of removed card IDs.
                if( isExclusion )
                {
                    ActionInfoLibraryExclusion actionInfo = new ActionInfoLibraryExclusion( selfBreakCount, oppoBreakCount, selfPlayer, oppoPlayer );
                    BattleServer.Instance.ActionManagerServer.AddAction( actionInfo );
                }
                else
                {
                    ActionInfoDeckCard actionInfo = new ActionInfoDeckCard( selfPlayer, oppoPlayer, breakCardList );
                    BattleServer.Instance.ActionManagerServer.AddAction( actionInfo );
                }
                res = true;
            }

            return res;
        }


        /// <summary>
        /// トリガー破棄
        /// </summary>
        /// <returns></returns>
        bool BreakTriggerZoneCard( ServerPlayerInfo player, List< ServerCardInfo > selectList, int num, bool isExclusion = false )
        {
            // Removes up to num selected cards from the player's trigger zone by index and queues
            // one trigger-zone break action listing the indices that were actually removed.
            if( selectList.Count == 0 ){ return false; }
            if( m_IsCheckOnly ){ if( selectList.Count > 0 ){ return true; } return false; }

            List< int > indexList  = new List< int >();

            if( player != null )
            {
                // A num of 0 or below means all selected cards; failed removals still use up the
                // count.
                if(num <= 0){ num = selectList.Count; }

                foreach( ServerCardInfo card in selectList )
                {
                    if(player.TriggerZoneBreak( card.Index, isExclusion ) != null )
                    {
                        indexList.Add( card.Index );
                    }

                    num--;
                    if( num <= 0 ){ break; }
                }
            }

            // アクション登録
            if(indexList.Count > 0)
            {
                ActionInfoTriggerZoneBreak actionInfo = new ActionInfoTriggerZoneBreak( player, indexList );
                BattleServer.Instance.ActionManagerServer.AddAction( actionInfo );
                return true;
            }

            return false;
        }



        /// <summary>
        /// 墓地に加える
        /// </summary>
        /// <returns></returns>
        bool CemeteryAddCard( AblInfo ablInfo, ServerPlayerInfo player, List< ServerCardInfo > selectList, int num, bool isExclusion = false )
        {
            // Puts up to num selected cards into the player's cemetery, passing isExclusion
            // through, then queues the used-card action; it reports true for any non-empty list
            // and non-null player.
            if( selectList.Count == 0 || player == null ) { return false; }
            if( m_IsCheckOnly ){ if( selectList.Count > 0 ){ return true; } return false; }

            // A num of 0 or below means the whole list.
            if(num <= 0){ num = selectList.Count; }

            foreach( ServerCardInfo card in selectList )
            {
                player.CemeteryAddCard( card, isExclusion );

                num--;
                if( num <= 0 ){ break; }
            }

			AddAction( player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None );

			return true;
        }

        /// <summary>
        /// 墓地から加える
        /// </summary>
        /// <returns></returns>
        bool CemeteryExtractCard( AblInfo ablInfo, ServerPlayerInfo player, List< ServerCardInfo > selectList, int num )
        {
            // Takes up to num selected cards out of the player's cemetery by card handle, then
            // queues the used-card action. The cards are not put anywhere else here; SalvageTarget
            // adds them to the hand afterwards.
            if( selectList.Count == 0 || player == null ) { return false; }
            if( m_IsCheckOnly ){ if( selectList.Count > 0 ){ return true; } return false; }

            if(num <= 0){ num = selectList.Count; }

            foreach( ServerCardInfo card in selectList )
            {
                player.CemeteryExtractCard( card.CardHandle );

                num--;
                if( num <= 0 ){ break; }
            }

			AddAction( player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None );

			return true;
        }


        /// <summary>
        /// トリガーゾーン効果の停止/解除
        /// </summary>
        /// <param name="state">true:元に戻す false:停止</param>
        void SetTriggerZoneState( bool state )
        {
            // Seals or unseals every reserve (trigger zone) card of both players; state false also
            // clears each card's use flag before sealing.
            if( m_IsCheckOnly ){ return; }


            ServerPlayerInfo playerInfo =  BattleServer.Instance.BattleInfo.MyPlayer;
            ServerPlayerInfo oppoInfo =  BattleServer.Instance.BattleInfo.OpponentPlayer;
            List< ServerCardInfo > triggerCardList_my = new List<ServerCardInfo>();
            List< ServerCardInfo > triggerCardList_oppo = new List<ServerCardInfo>();
            // Both lists are filled with the same GetCardInfoList flags, so both players' trigger
            // zones are treated the same way.
            GetCardInfoList( playerInfo, Ability_TargetType.Reserve, triggerCardList_my, true, true );
            GetCardInfoList( oppoInfo, Ability_TargetType.Reserve, triggerCardList_oppo, true, true );

            // The use flag is cleared only when stopping; restoring (state true) only lifts the
            // seal and leaves the use flag as it was.
            if( !state )
            {
                foreach( ServerCardInfo card in triggerCardList_my )
                {
                    card.SetIsUse( state );
                }

                foreach( ServerCardInfo card in triggerCardList_oppo )
                {
                    card.SetIsUse( state );
                }
            }

            // The seal is the inverse of state: false seals the card and true unseals it.
            foreach( ServerCardInfo card in triggerCardList_my )
            {
                card.SetIsSeal( !state );
            }

            foreach( ServerCardInfo card in triggerCardList_oppo )
            {
                card.SetIsSeal( !state );
            }

            // アクション登録
            ActionInfoPlayerUpdate playerActionInfo = new ActionInfoPlayerUpdate( playerInfo, oppoInfo );
            BattleServer.Instance.ActionManagerServer.AddAction( playerActionInfo );
        }


        // 直接アタックか
        bool IsDirectAttack( int player = 0 )
        {
            // The result depends only on whether the current battle result is DIRECT_ATTACK.
            ServerBattleInfo.Result battleResult = BattleServer.Instance.BattleInfo.BattleResult;
            if( battleResult ==	ServerBattleInfo.Result.DIRECT_ATTACK )
            {
                return true;
            }
            return false;
        }
        //--------------------------------------------------------------------
        // 特殊能力(パラメータ2つだけ)
        //--------------------------------------------------------------------
        void ActionSpAbility( int type, Ability_Efficacy efficacy, Ability_EffectSpan span, int[] param = null )
        {
        }

        //--------------------------------------------------------------------
        // バトルスキップ
        //--------------------------------------------------------------------
        void SkipBattle()
        {
		}


        //--------------------------------------------------------------------
        // バトルユニットの死亡チェック作成
        //--------------------------------------------------------------------
        public ServerTaskBase AddCheckDeadTask(int playerId, ServerTaskBase baseTask, bool isFieldAbilityUpdate = false)
        {
            // Queues a death-check task behind baseTask for the units in TarBpUnitList and makes
            // it the new chain tail, so the next task queued through m_CurrentTask goes behind it.
            m_CurrentTask = baseTask;

            var aidCardInfoTask = new ServerTaskAbilityCheckDead(playerId, TarBpUnitList, isFieldAbilityUpdate);

            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( m_CurrentTask, aidCardInfoTask );
			m_CurrentTask = aidCardInfoTask;

			// TarBpUnitList is emptied once the task has been created with it, so the next
			// ability's BP changes start from an empty list.
			TarBpUnitList.Clear();

            // The returned task is the new tail, so a caller can chain further work after the
            // death check.
            return m_CurrentTask;
        }
        
        //--------------------------------------------------------------------
        // ユニット専用レベルアップ能力
        //--------------------------------------------------------------------
        void LvUpActionCreate( List<ServerUnitInfo> unitList, int lv, bool isUp )
        {
            // Queues a level check for the given units behind the current tail, then moves the
            // tail to it, keeping level-up after any task queued earlier in the same ability.
            ServerTaskBase unitLvUp = new ServerTaskUnitCheckLevelUp( unitList, lv, isUp );
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( m_CurrentTask, unitLvUp );
            m_CurrentTask = unitLvUp;
        }


        //--------------------------------------------------------------------
        // ユニット専用召喚能力
        //--------------------------------------------------------------------
        void CheckAbilitySummon( int player, ServerCardInfo card )
        {
			// 召喚酔いさせる
			card.SetIsSummons( true );

            // The summon task runs with the AbilitySummon timing and is chained behind
            // m_CurrentTask. Because the tail advances, repeated calls (as in TargetCopy) summon
            // in call order.
            ServerTaskBase summonTask = new ServerTaskUnitSummons(player, card, Ability_Timing.AbilitySummon, false);
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( m_CurrentTask, summonTask );
            m_CurrentTask = summonTask;
        }

        /// <summary>
        /// ライフ減らし
        /// </summary>
        /// <returns></returns>
        bool LifeDamageOfMephisto( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Only records the PlayerDamage effect type for the span and reports success; no life
            // value is changed here.
            SetEffType( Ability_EffectType.PlayerDamage, span );
            return true;

        }

        /// <summary>
        /// ウィルス召喚
        /// </summary>
        /// <returns></returns>
        bool Summon_Virus( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // TarUnitList is cleared first, so only Virus-race units on the target player's field
            // are broken by the UnitBreak below.
            TarUnitList.Clear();
            GetUnitListByRace( m_tarPlayer1.FieldInfo.UnitList, TarUnitList, CardRace.Virus, Op.Equal );

            // The break uses efficacy.ParamX and happens before the new card is created, so
            // existing Virus units are removed before the summon task is queued.
            if( TarUnitList.Count > 0 )
            {
                // ユニット削減
                UnitBreak( ablInfo,efficacy.EfficacyType, span, efficacy.ParamX );
            }


            // カードID
			int cardId = efficacy.EfficacyParams[ 0 ];

			// カード作成
			ServerCardInfo summonCardInfo = BattleServer.Instance.ServerCardInfoFactory.CreateCard( m_tarPlayer1.Turn, new CardID( (uint)cardId, false ), m_tarPlayer1.HandInfo.Index, false );

			//召喚能力を開始!!
			CheckAbilitySummon( m_tarPlayer1.Index, summonCardInfo );

            // Reports success whether or not any Virus units were broken.
            return true;
        }

        /// <summary>
        /// 自分・相手のフィールドにいる‘モンスター’カードX枚につき、BP-Yす。
        /// </summary>
        /// <returns></returns>
        bool Damage_NumberOfXField( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // 対象ユニットリスト
            List< ServerUnitInfo > tarUnitList = new List<ServerUnitInfo>();

            // 対象リストに追加
            if( efficacy.EfficacyParams[0] == 0 )
            {
                // 自分
                GetUnitInfoList( m_SelfPlayer.FieldInfo.UnitList,  tarUnitList );
            }
            else if( efficacy.EfficacyParams[0] == 1 )
            {
                // 相手
                GetUnitInfoList( m_OppoPlayer.FieldInfo.UnitList,  tarUnitList );
            }
            else if( efficacy.EfficacyParams[0] == 2 )
            {
                // 自分
                GetUnitInfoList( m_SelfPlayer.FieldInfo.UnitList,  tarUnitList );
                // 相手
                GetUnitInfoList( m_OppoPlayer.FieldInfo.UnitList,  tarUnitList );
            }
            // モンスターカテゴリだけにする
            GetUnitListByCategory( tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, true );
			// 破壊中、退避以外のユニットを対象とする
			GetUnitInfoList( tarUnitList, tarUnitList );
			// EfficacyParams[0] picks the sides (0 own, 1 opponent, 2 both); any other value
			// leaves the list empty and ends here with false.
			if ( tarUnitList.Count == 0 ){ return false; }

            if(TarUnitList.Count == 0){ return false; }

            // Damage grows with the number of qualifying units: with EfficacyParams[1] = 100 and 3
            // monsters, AddBP gets -300.
            SetEffType( Ability_EffectType.DamageBp, span );
            // BP増減
            return AddBP( ablInfo, -efficacy.EfficacyParams[1] * tarUnitList.Count, 0, 0, efficacy.EfficacyType, span );
        }

        /// <summary>
        /// 指定したプレイヤーの使用デッキにあるカードX枚につき、BP-Y
        /// </summary>
        /// <returns></returns>
        bool Damage_XPlayerDeckNum( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // EfficacyParams[0] is a player ID resolved by GetPlayerInfoFromId.
            ServerPlayerInfo player = GetPlayerInfoFromId( efficacy.EfficacyParams[0] );

            // デッキ
            List< ServerCardInfo > deckList = new List<ServerCardInfo>();
            GetCardInfoList( player, Ability_TargetType.Deck, deckList, true, true );

            // An empty deck ends the effect with false, because a count of zero would give no
            // damage.
            if(deckList.Count == 0){ return false; }

            // For example, a 20-card deck with EfficacyParams[1] = 50 gives -1000 BP.
            SetEffType( Ability_EffectType.DamageBp, span );
            // BP増減
            return AddBP( ablInfo, -efficacy.EfficacyParams[1] * deckList.Count, 0, 0, efficacy.EfficacyType, span );
        }

        /// <summary>
        /// Computes the bonus as the number of cards in the target player's exclusion zone times
        /// EfficacyParams[0]; for example, 4 excluded cards at 200 each gives 800.
        /// </summary>
        int CalcBp_XExclusion( AblInfo ablInfo, CEfficacy efficacy )
        {
            // The player comes from ablInfo's own m_tarPlayer1, not from the manager's field of
            // the same name.
            ServerPlayerInfo player = ablInfo.m_tarPlayer1;

            // 除外
            List< ServerCardInfo > exList = new List<ServerCardInfo>();
            GetCardInfoList( player, Ability_TargetType.Exclusion, exList, true, true );

            return exList.Count * efficacy.EfficacyParams[0];
        }

        /// <summary>
        /// 除外にあるカード1枚につきBP+X
        /// </summary>
        /// <returns></returns>
        bool AddBp_XExclusion( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // EfficacyParams[1] goes to AddBP as its second argument in both branches below.
            int BP = CalcBp_XExclusion( ablInfo, efficacy );

            // With a zero bonus only a SelfEnhance field ability still calls AddBP, without
            // setting an effect type; any other ability reports failure.
            if(BP == 0)
            {
                if( m_Ability.FieldEfficacy == Ability_FieldEffectType.SelfEnhance )
                {
                    return AddBP( ablInfo, BP, efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span );
                }

                return false;
            }

            // The effect type is recorded only on the non-zero path.
            SetEffType( Ability_EffectType.AddBp, span );
            return AddBP( ablInfo, BP, efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span );
        }

        /// <summary>
        /// 相手トリガーゾーンにあるカードBPの合計をターゲットにしたＢＰにダメージ
        /// </summary>
        /// <returns></returns>
        bool Damage_TriggerBp( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Adds up the BP of every card in the target player's trigger zone, each at its own
            // level, and deals that total as damage.
            ServerPlayerInfo player = m_tarPlayer1;

            // トリガーゾーン
            List< ServerCardInfo > reserveList = new List<ServerCardInfo>();
            GetCardInfoList( player, Ability_TargetType.Reserve, reserveList, true, true );
            int BP = 0;
            foreach( ServerCardInfo card in reserveList )
            {
                // For example, two reserve cards with BP 300 and 500 at their current levels give
                // 800, so AddBP gets -800.
                BP += card.BaseCardInfo.GetBP( card.Lv );
            }

            // An empty zone or a total of zero ends the effect with false.
            if(reserveList.Count == 0 || BP == 0){ return false; }

            SetEffType( Ability_EffectType.DamageBp, span );
            // BP増減
            return AddBP( ablInfo, -BP, 0, 0, efficacy.EfficacyType, span );
        }

        /// <summary>
        /// トリガーゾーンのカードをランダムでX枚手札に戻す。手札の上限枚数を超える場合は上限まで
        /// </summary>
        /// <returns></returns>
        bool RandomBounce_XReserveZoneCard( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Moves randomly chosen trigger-zone cards back to hand, capped both by
            // EfficacyParams[0] and by the free room in the hand.
            ServerPlayerInfo player1 = m_tarPlayer1;

            // マックスからの差引数を求める
            int addNum = BattleDefine.NumHandCards - GetCardNum( player1, Ability_TargetType.Hand );
            // addNum starts as the free room in the hand; a full hand ends the effect here.
            if( addNum == 0 ){ return false; }

            // 対象が上限枚数より大きい場合数を上限枚数を対象にする
            if( efficacy.EfficacyParams[0] < addNum ){ addNum = efficacy.EfficacyParams[0]; }

            // トリガーゾーン
            List< ServerCardInfo > reserveList = new List<ServerCardInfo>();
            GetCardInfoList( player1, Ability_TargetType.Reserve, reserveList, true, true );
            if( reserveList.Count == 0 ){ return false; }

            // 状態を戻す
            List< ServerCardInfo > retList = new List<ServerCardInfo>();
            // An index table over reserveList is randomised down to addNum entries and turned back
            // into cards in retList.
            ReplaceIdList( reserveList, CreateRandomTable( CreateIndexTable( reserveList ), addNum, true ), retList );
            // Only the chosen cards are broken from the trigger zone; retList then returns to
            // the hand.
            BreakTriggerZoneCard( player1, retList, retList.Count );


            SetEffType( Ability_EffectType.BounceReserve, span );
            // Success follows AddHandCard, so the result is true only if at least one card
            // actually reached the hand.
            return AddHandCard( player1, retList, retList.Count, false, ablInfo.m_FromCemetary );
        }

        /// <summary>
        /// 指定プレイヤーのパラメータの値だけCPを増減する
        /// </summary>
        /// <returns></returns>
        bool AddMana_XPlayersY( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // プレイヤーをID
            ServerPlayerInfo player = GetPlayerInfoFromId( efficacy.EfficacyParams[0] );

            // EfficacyParams[1] picks what to count: 0 CP, 1 LP, 2 hand size, 3 trigger-zone size,
            // 4 field unit count; any other value leaves param at 0.
            int param = 0;

            switch (efficacy.EfficacyParams[1])
            {
                case 0:
                    // Cp
                    param = player.Cp;
                    break;
                case 1:
                    // Lp
                    param = player.Lp;
                    break;
                case 2:
                    // 手札
                    param = player.HandInfo.CardList.Count;
                    break;
                case 3:
                    // トリガー
                    param = player.TriggerZoneInfo.CardList.Count;
                    break;
				case 4:
					// フィールドのユニット
					param = player.FieldInfo.UnitList.Count;
					break;
			}

            // A zero amount, from an empty source or an unknown selector, ends the effect with
            // false.
            if(param == 0){ return false; }

            int sign = 1;
            // EfficacyParams[2] = 0 adds CP; any other value takes CP away and records the
            // DecNowMana effect type.
            if( efficacy.EfficacyParams[2] == 0 )
            {
                // マナ回復
                SetEffType( Ability_EffectType.AddMana, span );
            }
            else
            {
                // マナ減らし
                SetEffType( Ability_EffectType.DecNowMana, span );
                sign = -1;
            }

            // For example, selector 2 with 3 hand cards and EfficacyParams[2] = 1 calls AddCp(-3).
            AddCp( param * sign, efficacy.EfficacyType, span );
            return true;
        }

        /// <summary>
        /// Ｘ以上のレベルの自分の手札をランダムでＹ枚破棄する。Ｙが破棄できるカードよりも大きい場合は破棄できる分。
        /// </summary>
        /// <returns></returns>
        bool RandoMydisCard_OverLevelOfX( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Discards random cards from the target player's hand whose level is at least
            // EfficacyParams[0], up to EfficacyParams[1] cards.
            List< ServerCardInfo > handList = new List<ServerCardInfo>();
            GetCardInfoList( m_tarPlayer1, Ability_TargetType.Hand, handList, true, true );
            // The filter writes back into handList, so only cards at or above the level stay.
            GetCardInfoListByLevel( handList, handList, efficacy.EfficacyParams[0], Op.GrEq );

            // randam抽選
            ReplaceIdList( handList, CreateRandomTable( CreateIndexTable( handList ), handList.Count, true ), handList );

            // 手札から破棄
            if( BreakHandCard( m_tarPlayer1, handList, efficacy.EfficacyParams[1] ) )
            {
                SetEffType( Ability_EffectType.DisCardHand, span );
                return true;
            }

            return false;
        }

        /// <summary>
        /// 進化を拒否する
        /// </summary>
        /// <returns></returns>
        bool NotEvolve( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Needs units already chosen in TarUnitList; it marks them with the NotEvolve
            // special-effect label.
            if( TarUnitList.Count == 0 ) { return false; }

            SetEffType( Ability_EffectType.NotEvolve, span );
            return AddSpEffect( ablInfo, ServerUnitLabelDefine.SpEffectLabel.NotEvolve, efficacy.EfficacyType, span );
        }

        /// <summary>
        /// サルベージ
        /// </summary>
        /// <returns></returns>
        bool SalvageTarget( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Uses the cards already in TarCardList: it takes them out of the target player's
            // cemetery, then adds them to that player's hand.
            if( TarCardList.Count == 0 ){ return false; }

            // 墓地から加える
            if(CemeteryExtractCard( ablInfo, m_tarPlayer1, TarCardList, TarCardList.Count ) )
            {
                // 自分の手札に加える
                AddHandCard( m_tarPlayer1, TarCardList, TarCardList.Count, false, ablInfo.m_FromCemetary );
                SetEffType( Ability_EffectType.Salvage, span );
            }
            // Reports true once targets exist, even if AddHandCard added nothing.
            return true;
        }

        /// <summary>
        /// ドロー
        /// </summary>
        /// <returns></returns>
        bool DrawSameTriggerCard( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Only records the DeckCardDraw effect type and reports success; no card moves here.
            SetEffType( Ability_EffectType.DeckCardDraw, span );
            return true;
        }

        /// <summary>
        /// ウイルス退治
        /// </summary>
        /// <returns></returns>
        bool AntiVirus( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Virus-race units on the target player's field are added to TarUnitList, then all of
            // TarUnitList is broken.
            GetUnitListByRace( m_tarPlayer1.FieldInfo.UnitList, TarUnitList, CardRace.Virus, Op.Equal );

            if( TarUnitList.Count > 0 )
            {
                // The break uses efficacy.ParamX, and the Delete effect type is recorded only when
                // units were found.
                UnitBreak( ablInfo, efficacy.EfficacyType, span, efficacy.ParamX );
                SetEffType( Ability_EffectType.Delete, span );
            }
            return true;
        }

        /// <summary>
        /// トリガーゾーンのカードをX枚手札に戻す。手札の上限枚数を超える場合は上限まで
        /// </summary>
        /// <returns></returns>
        bool Bounce_XReserveZoneCard( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Returns trigger-zone cards to hand in list order, up to EfficacyParams[0] cards and
            // the free room in the hand.
            ServerPlayerInfo player1 = m_tarPlayer1;

            // マックスからの差引数を求める
            int returnNum = BattleDefine.NumHandCards - GetCardNum( player1, Ability_TargetType.Hand );
            // The same room cap as the random variant: for example, 3 free slots and
            // EfficacyParams[0] = 5 gives 3.
            if( returnNum == 0 ){ return false; }

            // 対象が上限枚数より大きい場合数を上限枚数を対象にする
            if( efficacy.EfficacyParams[0] < returnNum ){ returnNum = efficacy.EfficacyParams[0]; }

            // トリガーゾーン
            List< ServerCardInfo > reserveList = new List<ServerCardInfo>();
            GetCardInfoList( player1, Ability_TargetType.Reserve, reserveList, true, true );
            if( reserveList.Count == 0 ){ return false; }

            // 状態を戻す
            if( BreakTriggerZoneCard( player1, reserveList, returnNum ) )
            {
                SetEffType( Ability_EffectType.BounceReserve, span );
                return AddHandCard( player1, reserveList, returnNum, false, ablInfo.m_FromCemetary );
            }

            // Reached when no card could be removed from the trigger zone.
            return false;
        }

        /// <summary>
        /// プレイヤーXの墓地にある種族Yのカード1枚につき、BP-Z
        /// </summary>
        /// <returns></returns>
        bool Damage_XTrashYRace( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // BP damage needs units already chosen in TarUnitList.
            if( TarUnitList.Count == 0 ){ return false; }

            // Starts from the index of the player who used the ability; EfficacyParams[0] = 1
            // switches to the other index.
            int playerId = BattleServer.Instance.BattleInfo.GetTurnPlayer( ablInfo.m_UsePlayer ).Index;

            if( efficacy.EfficacyParams[0] == 1 )
            {
                // Flips to the other player's index.
                playerId ^= 1;
            }
            // This overwrites the shared m_tarPlayer1, so code that runs after this handler sees
            // the player chosen here.
            m_tarPlayer1 = GetPlayerInfo( playerId );

            // 墓地
            List< ServerCardInfo > trashList = new List<ServerCardInfo>();
            GetCardInfoList( m_tarPlayer1, Ability_TargetType.Trash, trashList, true, true );
            // The race filter keeps only cards of race EfficacyParams[1].
            GetCardInfoListByRace( trashList, trashList, (CardRace)efficacy.EfficacyParams[1], Op.Equal );

            if(trashList.Count == 0){ return false; }

            // For example, 3 matching cards with EfficacyParams[2] = 100 gives -300 BP.
            SetEffType( Ability_EffectType.DamageBp, span );
            // BP増減
            return AddBP( ablInfo, -trashList.Count * efficacy.EfficacyParams[2], 0, 0, efficacy.EfficacyType, span );
        }


        /// <summary>
        /// プレイヤーの手札にある枚数 枚につき、BP-Y
        /// </summary>
        /// <returns></returns>
        bool Damage_XPlayerHand( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Like Damage_XTrashYRace, it needs chosen units and picks the player relative to the
            // ability's user, but it stores the player in a local and leaves m_tarPlayer1
            // unchanged.
            if( TarUnitList.Count == 0 ){ return false; }

            int playerId = BattleServer.Instance.BattleInfo.GetTurnPlayer( ablInfo.m_UsePlayer ).Index;

            if( efficacy.EfficacyParams[0] == 1 )
            {
                // As above, this selects the other player's index.
                playerId ^= 1;
            }
            ServerPlayerInfo player = GetPlayerInfo( playerId );

            // 手札
            List< ServerCardInfo > handList = new List<ServerCardInfo>();
            GetCardInfoList( player, Ability_TargetType.Hand, handList, true, true );

            // An empty hand ends the effect with false.
            if(handList.Count == 0){ return false; }

            // For example, 4 cards in hand with EfficacyParams[1] = 50 gives -200 BP.
            SetEffType( Ability_EffectType.DamageBp, span );
            // BP増減
            return AddBP( ablInfo, -handList.Count * efficacy.EfficacyParams[1], 0, 0, efficacy.EfficacyType, span );
        }

        /// <summary>
        /// プレイヤーXの墓地にある属性Yのカード1枚につき、BP-Z
        /// </summary>
        /// <returns></returns>
        bool Damage_XPlayerTrashYElementZ( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Needs chosen units; unlike the race variant, the player comes from a player ID in
            // EfficacyParams[0].
            if( TarUnitList.Count == 0 ){ return false; }

            ServerPlayerInfo player = GetPlayerInfoFromId( efficacy.EfficacyParams[0] );

            // 墓地
            List< ServerCardInfo > trashList = new List<ServerCardInfo>();
            GetCardInfoList( player, Ability_TargetType.Trash, trashList, true, true );
            // Keeps only trash cards whose element equals EfficacyParams[1].
            GetCardInfoListByElem( trashList, trashList, (CardColor)efficacy.EfficacyParams[1], Op.Equal );

            if(trashList.Count == 0){ return false; }

            // For example, 2 matching cards with EfficacyParams[2] = 150 gives -300 BP.
            SetEffType( Ability_EffectType.DamageBp, span );
            // BP増減
            return AddBP( ablInfo, -trashList.Count * efficacy.EfficacyParams[2], 0, 0, efficacy.EfficacyType, span );

        }

        /// <summary>
        /// フィールドにある種族Yのユニット1体につき、BP+Z。
        /// </summary>
        /// <returns></returns>
        bool AddBp_XFieldYRaceMonsterCount( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // 対象ユニットリスト
            List< ServerUnitInfo > tarUnitList = new List<ServerUnitInfo>();

            // 対象リストに追加
            if( efficacy.EfficacyParams[0] == 0 )
            {
                // 自分
                GetUnitInfoList( m_SelfPlayer.FieldInfo.UnitList,  tarUnitList );
            }
            else if( efficacy.EfficacyParams[0] == 1 )
            {
                // 相手
                GetUnitInfoList( m_OppoPlayer.FieldInfo.UnitList,  tarUnitList );
            }
            else if( efficacy.EfficacyParams[0] == 2 )
            {
                // 自分
                GetUnitInfoList( m_SelfPlayer.FieldInfo.UnitList,  tarUnitList );
                // 相手
                GetUnitInfoList( m_OppoPlayer.FieldInfo.UnitList,  tarUnitList );
            }
			// 種族だけにする
			GetUnitListByRace( tarUnitList, tarUnitList, (CardRace)efficacy.EfficacyParams[1], Op.Equal );
			// 破壊中、退避以外のユニットを対象とする
			GetUnitInfoList( tarUnitList, tarUnitList );

			if( TarUnitList.Count == 0 ){ return false; }

			// Side selection follows EfficacyParams[0] as in Damage_NumberOfXField, filtered by
			// race EfficacyParams[1]; an empty result gives false.
			if( tarUnitList.Count == 0 ){ return false; }

            // Gives a bonus instead of damage: 2 matching units with EfficacyParams[2] = 100 gives
            // +200, and EfficacyParams[3] goes to AddBP as its second argument.
            SetEffType( Ability_EffectType.AddBp, span );
            // BP増減
            return AddBP( ablInfo, tarUnitList.Count * efficacy.EfficacyParams[2], efficacy.EfficacyParams[3], 0, efficacy.EfficacyType, span );
        }


        /// <summary>
        /// セレクタハック
        /// </summary>
        /// <returns></returns>
        bool SelectorHack( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Needs chosen units; the whole EfficacyParams array is passed along with the
            // SelectorHack label.
            if( TarUnitList.Count == 0 ) { return false; }

            SetEffType( Ability_EffectType.SelectOrHack, span );
            return AddSpEffect( ablInfo, ServerUnitLabelDefine.SpEffectLabel.SelectorHack, efficacy.EfficacyType, span, efficacy.EfficacyParams );
        }

        /// <summary>
        /// ターゲットコピー
        /// </summary>
        /// <returns></returns>
        bool TargetCopy( AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing )
        {
            // Needs chosen units; each target is copied as a new card with the same card ID for
            // the player in EfficacyParams[0], and that card is summoned.
            if( TarUnitList.Count == 0 ) { return false; }

            // プレイヤーID
			ServerPlayerInfo player = GetPlayerInfoFromId( efficacy.EfficacyParams[ 0 ] );

			// カード化
			foreach( ServerUnitInfo unit in TarUnitList )
			{
				// カード作成
				ServerCardInfo summonCardInfo = BattleServer.Instance.ServerCardInfoFactory.CreateCard( player.Turn, new CardID( unit.CardInfo.BaseCardInfo.CardId.Val, false ), player.HandInfo.Index, false );

				//召喚能力を開始!!
				CheckAbilitySummon( player.Index, summonCardInfo );
			}

            // Success is reported after all copies are queued, each chained behind the previous
            // one through m_CurrentTask.
            SetEffType( Ability_EffectType.Copy, span );
            return true;

        }
    }
}
