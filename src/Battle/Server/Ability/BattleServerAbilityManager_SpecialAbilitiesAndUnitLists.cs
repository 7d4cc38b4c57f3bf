/*
 * Implements server-side handlers for special ability effects, plus the list utilities they use.
 * Most handlers take the ability info, an efficacy whose EfficacyParams array supplies counts,
 * costs, categories and operators, the span and the timing. They read their targets from
 * m_tarPlayer1, TarCardList and TarUnitList and usually fail early when those are empty. They then
 * record what happened with SetEffType and pass the actual move to helpers such as AddHandCard,
 * BreakDeckCard, AddSpEffect, AddBP or JokerDamage. The filters below read an input list and write
 * the survivors through SetOutputList, so the same list can be passed as both input and output to
 * filter in place, and CheckType provides the comparisons behind most of them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;
using Newtonsoft.Json;
using System.Linq;

namespace Battle.Server.Ability { 
	/*
	 *	サーバー用スペシャル効果マネージャー
	 */
	public partial class BattleServerAbilityManager {
		/*
		 * サーバー用スペシャル効果を処理する専用関数
		 */              
		#region DescriptionSpecial Ability
		//
		//	手札を7枚まで、対象の手札を捨て、トラッシュから指定カテゴリのカードを手札に加える
		bool DisCardX_AndTrashToHandYCategory(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			// The number of cards to move is the room left up to a hand of 7. For example, 4 cards
			// in hand gives 3 discarded and up to 3 returned from trash.
			int drawCount = BattleDefine.NumHandCards - GetCardNum(m_tarPlayer1, Ability_TargetType.Hand);
			//	ドロー数０は失敗
			if ( drawCount == 0 ){
				// A full hand of 7 leaves zero room, so nothing is discarded or taken back.
				return false;
			}
			//	対象チェック
			if (TarCardList.Count == 0){
				return false;
			}
			//	対象の手札を捨てる
			if ( BreakHandCard(m_tarPlayer1, TarCardList, drawCount, false) == true ){
				// BreakHandCard discards up to drawCount of the chosen targets; its result only
				// decides whether the discard type is recorded, and the method goes on to the
				// trash step either way.
				SetEffType( Ability_EffectType.DisCardHand, span );
			}

			List<ServerCardInfo> tarTrashCardList = new List<ServerCardInfo>();
			// This list is filled with the target player's trash and then narrowed in place by the
			// category in param 1.
			GetCardInfoList( m_tarPlayer1, Ability_TargetType.Trash, tarTrashCardList );
			//	カテゴリで絞り込む
			GetCardInfoListByCategory(tarTrashCardList, tarTrashCardList, (CardCategory)(efficacy.EfficacyParams[1]), Op.Equal);
			// Cards are taken from the category-filtered trash after discarding, so discarded
			// cards of that category may be picked up again.
			if ( AddHandCard( m_tarPlayer1, tarTrashCardList, drawCount, false, ablInfo.m_FromCemetary ) == true ){
				SetEffType( Ability_EffectType.TrashCardDraw, span );
				return true;
			}

			// Reached when no card of the category could be added, even if the discard above
			// already happened.
			return false;
		}
		//
		//	発動カードと同じ種族のカードを一定枚数引く
		bool DrawTargetRaceCardX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			// The trigger card is looked up by its handle through the player the trigger belongs
			// to, and that card's race decides which deck cards are drawn.
			ServerPlayerInfo player = this.m_tarPlayer1;
			ServerPlayerInfo triggerPlayer = BattleServer.Instance.BattleInfo.GetTurnPlayer(ablInfo.m_TriggerInfo.Player);
			ServerCardInfo cardInfo = triggerPlayer.SearchCardByHandle(ablInfo.m_TriggerInfo.CardHandle);
			// Param 0 is the draw count given to GetDrawCardList along with the race, and the draw
			// type is recorded only when DrawHandCard reports success.
			if (DrawHandCard(player, GetDrawCardList(ablInfo, player, cardInfo.BaseCardInfo.Race, efficacy.EfficacyParams[0])) == true) {
				SetEffType(Ability_EffectType.DeckCardDraw, span);
				return true;
			}
			return false;
		}
		//
		//	対象ユニットの特殊効果を発揮できなくする
		bool DisableAbility(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing){
			bool resflg = false;
			if (TarUnitList.Count == 0){
				return resflg;
			}
			// A random count of zero applies the effect to every target; otherwise the target list
			// is replaced by that many random distinct picks.
			if ( m_RandomSelectNum == 0 ){
				resflg = AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.DisableAbility, efficacy.EfficacyType, span);
			} else {
				//	ランダム選択数分だけ選び直して上書き
				List<ServerUnitInfo> tmpSelectList = new List<ServerUnitInfo>(TarUnitList);
				// The copy is taken first because TarUnitList is cleared and refilled from it.
				TarUnitList.Clear();
				// After this call TarUnitList stays narrowed to the random picks, so anything that
				// reads it later in the same ability sees only those units.
				GetRandomChoiceUnit( tmpSelectList, TarUnitList, m_RandomSelectNum, true );
				resflg = AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.DisableAbility, efficacy.EfficacyType, span);
			}

			if ( resflg ){
				// The type is recorded only on success, unlike BpDamageByEffectGuard and the guard
				// handlers, which record it before applying.
				SetEffType( Ability_EffectType.DisableAbility, span );
			}

			return resflg;
		}

		//
		//	効果によるBPダメージを防御する
		bool BpDamageByEffectGuard(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing){
			if ( TarUnitList.Count == 0 ){
				return false;
			}
			
			// SetEffType runs before AddSpEffect, so the guard type stays recorded even when
			// adding the label fails.
			SetEffType ( Ability_EffectType.DamageGuardByEffect, span );
			
			// The whole params array is forwarded, so the guard's settings come from AddSpEffect's
			// reading of it.
			return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.BpGuardByEffect, efficacy.EfficacyType, span, efficacy.EfficacyParams);
		}
		
		//
		//	指定コストのモンスターを引く
		bool DrawXCpMonsterY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			//	引いてる処理で影響受けて変わる値で判定されてしまうので、チェック用は引く前
			if ( m_IsCheckOnly == true ){
				// Check-only mode reports success without looking at the deck, even when no
				// monster of the cost exists.
				return true;
			}

			ServerPlayerInfo	player			= this.m_tarPlayer1;
			//	引く際のリストが返って来るので、ターゲットにいれる
			List<ServerCardInfo> drawList = player.DrawCardByCost(CardCategory.Monster, efficacy.EfficacyParams[0], efficacy.EfficacyParams[1]);
            // Params 0 and 1 go to DrawCardByCost as its cost arguments, together with the monster
            // category; only the cards it returns are drawn.
            if (DrawHandCard(player, drawList) == true) {
				SetEffType( Ability_EffectType.DeckCardDraw, span );
				return true;
			}
			return false;
		}
		
		//
		//	除外ゾーンのカードを手札に加える
		bool ExclusiontoHandX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			ServerPlayerInfo	player			= this.m_tarPlayer1;
			List<ServerCardInfo> tarList = new List<ServerCardInfo>();
			// The target player's exclusion zone is the source, and param 0 caps how many of its
			// cards are extracted and added.
			GetCardInfoList(player, Ability_TargetType.Exclusion, tarList);
			if (TarCardList.Count == 0){
				return false;
			}
			// Trash-sourced cards must be pulled out of the cemetery before they can be added to
			// hand.
			CemeteryExtractCard( ablInfo, player, tarList, efficacy.EfficacyParams[0] );
			// The type is recorded before AddHandCard, so AddHandCard's result alone decides the
			// return value.
			SetEffType( Ability_EffectType.ExclusionCardDraw, span );
			return AddHandCard(player, tarList, efficacy.EfficacyParams[0], false, ablInfo.m_FromCemetary);
		}

		//
		//	指定フィールドのユニットの属性数に応じてBPを算出する
		int CalcBp_XFieldColorNumY(AblInfo ablInfo, CEfficacy efficacy) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			// Param 0 selects the field: 0 own, 1 rival, 2 both. Any other value leaves the list
			// empty and yields 0.
			if (efficacy.EfficacyParams[0] == 0) {
				//	自場
				GetUnitInfoList( ablInfo.m_tarPlayer1.FieldInfo.UnitList, tmpList );
			} else if (efficacy.EfficacyParams[0] == 1) {
				//	敵場
				GetUnitInfoList( BattleServer.Instance.BattleInfo.GetRivalTurnPlayer(ablInfo.m_tarPlayer1.Turn).FieldInfo.UnitList, tmpList );
			} else if (efficacy.EfficacyParams[0] == 2) {
				//	両方場
				GetUnitInfoList( BattleServer.Instance.BattleInfo.GetTurnPlayer(Turn.First).FieldInfo.UnitList, tmpList );
				// For both fields the first player's units come before the second's; the two
				// source lists differ from tmpList, so SetOutputList appends rather than clears
				// between the calls.
				GetUnitInfoList( BattleServer.Instance.BattleInfo.GetTurnPlayer(Turn.Second).FieldInfo.UnitList, tmpList );
			}

			if (tmpList.Count == 0) {
				// An empty selection returns 0 before GetCountByElementNum is called, which
				// AddBp_XFieldColorNumY treats as failure.
				return 0;
			}
			//	掛け算して返す
			return GetCountByElementNum(tmpList) * efficacy.EfficacyParams[1];
		}
		bool AddBp_XFieldColorNumY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			// The type is set before the BP is computed, so it stays recorded even when the result
			// is 0 and the method fails.
			SetEffType ( Ability_EffectType.AddBp, span );

			//	対象0は何もせず失敗
			int bp = CalcBp_XFieldColorNumY(ablInfo, efficacy);
			// A zero result, from an empty field or a zero multiplier, fails with no BP change.
			if (bp == 0) {
				return false;
			}
			
			// Param 2 is forwarded to AddBP, and the argument after it is fixed at 0 here, whereas
			// SubDeckXBp takes that argument from param 2.
			return AddBP( ablInfo, bp, efficacy.EfficacyParams[2], 0, efficacy.EfficacyType, span);
		}
		
		//
		//	ジョーカーゲージを増減する
		bool JokerGaugesubX_TargetPlayer(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			// Both gauge handlers forward param 1 unchanged to JokerDamage alongside the amount.
			SetEffType ( Ability_EffectType.SubJokerGauge, span );
			// The gauge amount is negated here so the shared JokerDamage path subtracts it.
			return JokerDamage(ablInfo, -(efficacy.EfficacyParams[0]), efficacy.EfficacyParams[1], efficacy.EfficacyType, span);
		}
		/// <summary>
		/// Same path as the subtract variant with the amount passed as is: param 0 of 10 passes 10
		/// here, where the other handler passes -10.
		/// </summary>
		bool JokerGaugeaddX_TargetPlayer(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			SetEffType ( Ability_EffectType.AddJokerGauge, span );
			return JokerDamage(ablInfo,	efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], efficacy.EfficacyType, span);
		}
		
		//
		//	トリガーゾーンの対象カードを捨てる
		bool ReserveTargetToTrash(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			if (TarCardList.Count == 0) {
				return false;
			}
			ServerPlayerInfo trgPly = m_tarPlayer1;
			SetEffType(Ability_EffectType.DisCardReserve, span);
			// The target count is passed as the limit, so every card in TarCardList may leave the
			// trigger zone.
			return BreakTriggerZoneCard(trgPly, TarCardList, TarCardList.Count, false);
		}

		//	対象ユニットのガードを発揮できなくする
		bool ExcludeGuardX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			if (TarUnitList.Count == 0) {
				return false;
			}
			
			SetEffType ( Ability_EffectType.ExcludeGuard, span );
			
			// The params array is forwarded as in BpDamageByEffectGuard, with ExcludeGuard as the
			// label.
			return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.ExcludeGuard, efficacy.EfficacyType, span, efficacy.EfficacyParams);
		}

		//	対象ユニットのガードを破棄する
		bool DestroyGuardX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			if (TarUnitList.Count == 0) {
				return false;
			}
			
			// Same shape as ExcludeGuardX, differing only in the effect type and label.
			SetEffType ( Ability_EffectType.DestroyGuard, span );
			
			return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.DestroyGuard, efficacy.EfficacyType, span, efficacy.EfficacyParams);
		}

		//	プレイヤーのライフを回復する
		bool PlayerLifeRecOvery(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {

			SetEffType(Ability_EffectType.PlayerLifeRecovery, span);
			
			// Param 0 is passed as a positive amount; the player-damage handler below calls the
			// same AddLife with a negated value.
			return AddLife(ablInfo, efficacy.EfficacyParams[0], efficacy.EfficacyType, span, timing);
		}

		//	対象カードを、デッキの一番上に置く
		bool BacktoDeck(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			if (TarCardList.Count == 0) {
				return false;
			}
			
			// ToDeck is recorded before anything moves, so it stays set if the trigger-zone step
			// fails.
			SetEffType(Ability_EffectType.ToDeck, span);
			ServerPlayerInfo trgPly = m_tarPlayer1;
			
			//	カードを割る場合、トラッシュから持ってくる必要があるのでここでやる
			CemeteryExtractCard(ablInfo, trgPly, TarCardList, TarCardList.Count);
			//	適正カード以外あれば戻しても意味が無い
			if (BreakTriggerZoneCard(trgPly, TarCardList, TarCardList.Count, false) == true) {
				//	上に固定
				return AddDeckCard(ablInfo, trgPly, TarCardList, 0);
			}

			// Reached when BreakTriggerZoneCard reports failure, in which case AddDeckCard is not
			// called.
			return false;
		}
        //	手札と墓地をデッキに戻し、元の手札枚数分引き直す
        bool BacktoDeckHandAndAllDiscard_DrawHandNum(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {

			ServerPlayerInfo trgPly = m_tarPlayer1;

            // Holds hand cards first, then cemetery cards, copied by hand because both zones are
            // cleared below.
            List<ServerCardInfo> trgCardList = new List<ServerCardInfo>();
			// The hand size is captured before the lists are cleared, because it sets how many
			// cards are redrawn afterwards.
			int handCardNum = trgPly.HandInfo.CardList.Count;
			//	カウントとアドレス配下の中身を変更するので、カウントしてからシャローコピー
			foreach( ServerCardInfo card in trgPly.HandInfo.CardList ){
				trgCardList.Add(card);
			}
			foreach( ServerCardInfo card in trgPly.CemeteryInfo.CardList ){
				trgCardList.Add(card);
			}
			
			//	移動対象がなければ効果失敗
			if ( trgCardList.Count == 0 || handCardNum == 0 ){
				// An empty hand fails even with a full cemetery, since the redraw count would be
				// 0: 0 in hand and 8 in trash returns false with nothing moved.
				return false;
			}
			
			// Both zones are cleared only after the checks pass, so a failed check leaves them as
			// they were.
			trgPly.HandInfo.Clear();
			trgPly.CemeteryInfo.Clear();
			//	デッキに上から戻す
			if (AddDeckCard(ablInfo, trgPly, trgCardList, 0) == true) {
				SetEffType(Ability_EffectType.DeckCardDraw, span);
				// The saved hand size sets the redraw, with Dummy as the category: a hand of 5 and
				// 10 trash cards puts 15 cards on top of the deck and then draws 5.
				return DrawHandCard(trgPly, GetDrawCardList(ablInfo, trgPly, CardCategory.Dummy, handCardNum));
			}
			// Reached when AddDeckCard fails after both zones have already been cleared.
			return false;
		}

		//	対象カードを手札に加えた後、デッキから指定枚数を捨てる
		bool DrawTarget_DeleteCardFromOtherDecktopX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			
			// The draw type is recorded first, so it stays set on every failure path below.
			SetEffType(Ability_EffectType.DeckCardDraw, span );
			
			ServerPlayerInfo	trgPly	= this.m_tarPlayer1;

			//	返礼カードがなければ効果失敗
			if ( TarCardList.Count == 0 ){
				return false;
			}
			
			//	返却しなければいけない場合が墓地なので、墓地から持ってくる
			this.CemeteryExtractCard( ablInfo, trgPly, TarCardList, TarCardList.Count );
			//	適正カードかどうか
			if ( this.BreakTriggerZoneCard( trgPly, TarCardList, TarCardList.Count, false ) == false ){
				return false;
			}

			//	手札に加える
			AddHandCard(trgPly, TarCardList, TarCardList.Count, true, ablInfo.m_FromCemetary);

			//	デッキにあるものをターゲットからはずす
			List<ServerCardInfo> tarTrashCardList	= new List<ServerCardInfo>();		//	デッキ一時格納用
			// Deck cards are removed from TarCardList by index so that only the cards actually
			// moved stay targeted.
			GetCardInfoList( trgPly, Ability_TargetType.Deck, tarTrashCardList, false, false);
			foreach ( ServerCardInfo cardInfo in tarTrashCardList ) {
				// TarCardList is passed as both input and output, so each call replaces its
				// contents in place and drops the card whose Index matches.
				GetCardInfoListByIndex(TarCardList, TarCardList, cardInfo.Index, Op.Not);
			}

			// The deck list gathered above is also the discard source, and param 0 sets how many
			// cards BreakDeckCard takes from it.
			ServerPlayerInfo		player1	= null;
			ServerPlayerInfo		player2	= null;

			// BreakDeckCard takes the target as either the first or second player argument,
			// leaving the other null.
			if (trgPly == m_SelfPlayer) {		//	自分は１Ｐ側
				player1 = trgPly;
			} else { player2 = trgPly; }
			//	デッキから捨てる
			return BreakDeckCard(player1, player2, tarTrashCardList, efficacy.EfficacyParams[0], true);
			
		}
		
		//
		//	対象ユニットをアタックできなくする
		bool NotSelectAttack(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			if (TarUnitList.Count == 0){
				return false;
			}

			SetEffType(Ability_EffectType.NotAttack, span);

			// Unlike the guard handlers, no params array is passed to AddSpEffect here.
			return AddSpEffect(ablInfo, ServerUnitLabelDefine.SpEffectLabel.NotAttack, efficacy.EfficacyType, span);
		}

		//
		//	デッキ枚数に応じてBPを増やす
		bool AddDeckXBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			// TarUnitList is only checked for being non-empty; the BP change itself goes through
			// AddBP with ablInfo.
			if (TarUnitList.Count == 0){
				return false;
			}
		
			//	参照先別の値があるので、そこから取得
			ServerPlayerInfo	player			= this.m_tarPlayer1;
			List<ServerCardInfo> tmpList = new List<ServerCardInfo>();
			// The count comes from the target player's deck, not from the units receiving the BP.
			GetCardInfoList(player, Ability_TargetType.Deck, tmpList);

			//	対象0は何もせず失敗
			if (tmpList.Count == 0){
				return false;
			}

			// Param 1 is forwarded with a fixed 0 after it, whereas SubDeckXBp forwards param 2 in
			// that place.
			SetEffType(Ability_EffectType.AddBp, span );
			
			
			// For example, 20 deck cards with param 0 at 100 gives +2000 BP.
			return this.AddBP( ablInfo, tmpList.Count * efficacy.EfficacyParams[0], efficacy.EfficacyParams[1], 0, efficacy.EfficacyType, span);
		}
		//
		//	デッキ枚数に応じてBPを下げる
		bool SubDeckXBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			if (TarUnitList.Count == 0){
				return false;
			}
		
			//	参照先別の値があるので、そこから取得
			ServerPlayerInfo	player			= this.m_tarPlayer1;
			List<ServerCardInfo> tmpList = new List<ServerCardInfo>();
			// For example, 15 deck cards with param 0 at 100 gives -1500 BP.
			GetCardInfoList(player, Ability_TargetType.Deck, tmpList);

			//	対象0は何もせず失敗
			if (tmpList.Count == 0){
				return false;
			}

			SetEffType(Ability_EffectType.DamageBp, span );
			
			
			// The deck-count product is negated so the shared AddBP applies a reduction.
			return this.AddBP( ablInfo, -(tmpList.Count * efficacy.EfficacyParams[0]), efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], efficacy.EfficacyType, span);
		}

		//
		//	トラッシュ枚数に応じてBPを下げる
		bool SubTrashXBp(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			if (TarUnitList.Count == 0){
				return false;
			}
		
			//	参照先別の値があるので、そこから取得
			ServerPlayerInfo	player			= this.m_tarPlayer1;
			List<ServerCardInfo> tmpList = new List<ServerCardInfo>();
			// Same as SubDeckXBp except that the count comes from the trash zone.
			GetCardInfoList(player, Ability_TargetType.Trash, tmpList);

			//	対象0は何もせず失敗
			if (tmpList.Count == 0){
				return false;
			}
			
			SetEffType(Ability_EffectType.DamageBp, span );
			
			// Trash count times param 0, negated, gives the BP reduction; for example 5 trash
			// cards at 200 gives -1000.
			return this.AddBP( ablInfo, -(tmpList.Count * efficacy.EfficacyParams[0]), efficacy.EfficacyParams[1], efficacy.EfficacyParams[2], efficacy.EfficacyType, span);
		}
		
		//	ブロックされない効果を付与する
		bool UnBlockableXTriggerY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {

			// No effect type is set and no target check is made here; the whole params array goes
			// to ApplyUnBlockableTrigger.
			return ApplyUnBlockableTrigger(ablInfo, efficacy.EfficacyType, span, efficacy.EfficacyParams);
		}

        //	プレイヤーにダメージを与える
        bool LifeDamageNumberofAbility1Target(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			SetEffType(Ability_EffectType.PlayerDamage, span);

            int SetDamage = 0;
			
			// The damage is always zero here, so this call never changes life, yet the method
			// still reports success.
			AddLife(ablInfo, -SetDamage, efficacy.EfficacyType, span, timing);
			return true;
		}

		//
		//	デッキからコストとカテゴリで絞り込んだカードを手札に加える
		bool DrawXY_CPZ_CategoryCardsA(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			ServerPlayerInfo	player			= this.m_tarPlayer1;
			// Room left in a hand of 7, then capped by param 3: with 2 in hand and param 3 at 3,
			// the limit is min(5, 3) = 3.
			int drawMax = BattleDefine.NumHandCards - GetCardNum(player, Ability_TargetType.Hand);
			
			if ( drawMax == 0 ){
				return false;
			}
			//	上限枚数以上は扱わない
			if (efficacy.EfficacyParams[3] < drawMax) {
				drawMax = efficacy.EfficacyParams[3];
			}
			//	対象リストを作成
			List<ServerCardInfo> tarCardList = new List<ServerCardInfo>();
			// The deck is narrowed in place by base cost, with param 0 as the cost and param 1
			// cast to Op: cost 3 with GrEq keeps cards costing 3 or more.
			GetCardInfoList(player, Ability_TargetType.Deck, tarCardList);
			//	対象限定
			GetCardInfoListByBaseCost(tarCardList, tarCardList, efficacy.EfficacyParams[0], (Op)(efficacy.EfficacyParams[1]));
			// Param 2 (Z) supplies the category filter, separate from the cap in param 3 (A).
			GetCardInfoListByCategory(tarCardList, tarCardList, (CardCategory)(efficacy.EfficacyParams[2]), Op.Equal);

			//	対象がなければ効果失敗
			if (tarCardList.Count == 0) {
				return false;
			}
			// The target player goes in the first slot when it is the self player, otherwise in
			// the second.
			ServerPlayerInfo	player1			= null;
			ServerPlayerInfo	player2			= null;
			//	対象限定後の枚数で捨てる
			if (player == m_SelfPlayer) {
				player1 = m_tarPlayer1;
			} else {
				player2 = m_tarPlayer1;
			}
			// Deck cards are discarded first; hand cards are added only when that succeeds, and
			// with the same limit.
			if ( BreakDeckCard(player1, player2, tarCardList, drawMax, false) ){
				SetEffType( Ability_EffectType.DeckCardDraw, span );
				// AddHandCard's result is ignored; once the deck discard succeeds, the method
				// returns true.
				AddHandCard(player, tarCardList, drawMax, true, ablInfo.m_FromCemetary);
				return true;
			}

			return false;
		}

		//
		//	対象ユニットをアクティブ／レストにする
		bool ReverseActright(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing) {
			if (TarUnitList.Count == 0){
				return false;
			}
			//	ユニット指定はさせているので、指定チェックはいらない
			if ( efficacy.EfficacyParams[0] == 1 ){
				// Param 0 of 1 records ReActive; every other value, 0 included, records
				// ExpendActive.
				SetEffType(Ability_EffectType.ReActive, span);
			} else {
				SetEffType(Ability_EffectType.ExpendActive, span);
			}
			
			// The method returns true once targets exist and changes no unit state itself.
			return true;
		}
		
		
		#endregion

		#region Compare
		//	単純に値
		static int CheckType(Op op, int data, int chk, ref int num) {
			// num goes up by one on a match and is returned, so a caller can tally matches across
			// several calls; an Op not listed here leaves it unchanged.
			switch (op){
			case Op.Equal:
				if (data == chk){
					num++;
				}
				break;
			case Op.Not:
				if (data != chk){
					num++;
				}
				break;
			case Op.GrEq:
				if (data >= chk){
					num++;
				}
				break;
			case Op.LeEq:
				if (data <= chk){
					num++;
				}
				break;
			case Op.Greater:
				if (data > chk){
					num++;
				}
				break;
			case Op.Less:
				if (data < chk){
					num++;
				}
				break;
			default:
				break;
			}
			
			return num;
		}
		
		/// <summary>
		/// Starts a fresh tally of zero, so the result is true exactly when the single comparison
		/// matches: GrEq with data 5 and chk 3 gives true.
		/// </summary>
		public static bool CheckType(Op op, int data, int chk) {
			int num = 0;
			if (CheckType(op, data, chk, ref num) > 0) {
				return true;
			}
			return false;
		}

		//	オブジェクトの値
		static int CheckType(Op op, CardHandle data, CardHandle chk, ref int num) {
			// Handles support only Equal and Not; any ordering Op leaves num unchanged and so
			// never matches.
			switch (op){
				case Op.Equal:
					if (data == chk){
						num++;
					}
					break;
				case Op.Not:
					if (data != chk){
						num++;
					}
					break;
				default:
					break;
			}
			
			return num;
		}
		
		/// <summary>
		/// Same wrapper for handles, so Less, Greater and the other ordering ops always yield false
		/// here.
		/// </summary>
		public static bool CheckType(Op op, CardHandle data, CardHandle chk) {
			int num = 0;
			if (CheckType(op, data, chk, ref num) > 0) {
				return true;
			}
			return false;
		}
		#endregion
		
		#region Random
		
		/// <summary>
		/// Draws indices from the shared BattleRandom, keeps them in draw order, then maps each one
		/// back to its value in inputList.
		/// </summary>
		public static List<int> CreateRandomTable(List<int> inputList, int num, bool dchk = true) {
			
			//	指定された枚数が存在しない場合は、左詰めに変換
			if (dchk) {
				// With dchk set, a request larger than the list, or a request of zero, is clamped
				// to the whole list. For example, asking 5 of 3 picks all 3 in random order.
				if (inputList.Count < num || num == 0) {
					num = inputList.Count;
				}
			}
			
			List<int> TmpNList = new List<int>();
			
			//	指定枚数のリストを作成
			int i = 0;
			// Picks are redrawn until num distinct indices exist when dchk is set, so this loop
			// ends only because num was clamped to inputList.Count above. Without dchk duplicates
			// are allowed, and num is used as given.
			while (i < num) {
				// Next(count) is used as an index into inputList, so an empty inputList with a
				// nonzero num leaves nothing valid to pick.
				int rndNum = SingletonMonoBehaviour<BattleRandom>.Instance.Next( inputList.Count );
				bool chkflg = true;
				if (dchk) {
					// Each new draw is compared against all earlier picks, and a repeat is
					// discarded without advancing i.
					foreach(int chk in TmpNList) {
						if (chk == rndNum) {
							chkflg = false;
							break;
						}
					}
					
				}
				// With dchk off, chkflg stays true, so every draw is kept, repeats included.
				if (chkflg == true) {
					TmpNList.Add(rndNum);
					i++;
				}
			}
			
			List<int> OutputList = new List<int>();
			foreach(int chk in TmpNList) {
				// The table holds values taken from inputList, not indices, so callers passing
				// 0..n-1 (see GetRandomNoList) get indices back.
				OutputList.Add(inputList[chk]);
			}
			
			return OutputList;
		}
		
		/// <summary>
		/// Returns count distinct random values from 0..num-1; count 0 or above num yields every
		/// value in shuffled order.
		/// </summary>
		List<int> GetRandomNoList(int num, int count) {
			//	参照/ビルダーする元リストを作成
			List<int> TmpNList = new List<int>();
			// Fills 0..num-1 so that the values returned are indices; num 0 gives an empty table,
			// count is clamped to 0, and the result is empty.
			for (int i = 0; i < num; i++) {
				TmpNList.Add(i);
			}
			return CreateRandomTable(TmpNList, count);
		}
		#endregion

		#region List Replace

		/// <summary>
		/// Copies tmpList into outputList. When outputList is the same instance as inputList, the
		/// hashes match and it is cleared first, so filters narrow a list in place; a separate
		/// output list is appended to, not cleared.
		/// </summary>
		static void SetOutputList(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, List<ServerUnitInfo> tmpList) {
			//	同じ場合は、対象のリストが生きているのでクリアしないと追加される
			if ( inputList.GetHashCode() == outputList.GetHashCode() ){
				outputList.Clear();
			}
			
			// tmpList was built from inputList before this call, so clearing a shared list above
			// loses no entries.
			foreach (ServerUnitInfo unitInfo in tmpList) {
				outputList.Add( unitInfo );
			}
		}
		
		/// <summary>
		/// Same rule for card lists: an in-place call replaces the contents, while a separate
		/// output list accumulates across calls.
		/// </summary>
		static void SetOutputList(List<ServerCardInfo> inputList, List<ServerCardInfo> outputList, List<ServerCardInfo> tmpList) {
			//	同じ場合は、対象のリストが生きているのでクリアしないと追加される
			if ( inputList.GetHashCode() == outputList.GetHashCode() ){
				outputList.Clear();
			}
			
			foreach (ServerCardInfo unitInfo in tmpList) {
				outputList.Add( unitInfo );
			}
		}

		/// <summary>
		/// Returns 0..Count-1 for the list, the index form that CreateRandomTable and ReplaceIdList
		/// work with.
		/// </summary>
		static List<int> CreateIndexTable(List<ServerUnitInfo> inputList) {
			List<int> tmpList = new List<int>();
			for(int i = 0; i < inputList.Count; i++) {
				tmpList.Add(i);
			}
			return tmpList;
		}

		static List<int> CreateIndexTable(List<ServerCardInfo> inputList) {
			List<int> tmpList = new List<int>();
			for(int i = 0; i < inputList.Count; i++) {
				tmpList.Add(i);
			}
			return tmpList;
		}
		
		/// <summary>
		/// Takes inputList entries in table order: table {2,0} on [A,B,C] gives [C,A]. An id
		/// outside the list makes the indexer throw.
		/// </summary>
		static void ReplaceIdList(List<ServerUnitInfo> inputList, List<int> randomTbl, List<ServerUnitInfo> outputList) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (int id in randomTbl)
				tmpList.Add(inputList[id]);
			
			// tmpList is filled first, so an in-place call can clear inputList without losing the
			// picked entries.
			SetOutputList(inputList, outputList, tmpList);
		}

		static void ReplaceIdList(List<ServerCardInfo> inputList, List<int> randomTbl, List<ServerCardInfo> outputList) {
			List<ServerCardInfo> tmpList = new List<ServerCardInfo>();
			foreach (int id in randomTbl)
				tmpList.Add(inputList[id]);
			
			SetOutputList(inputList, outputList, tmpList);
		}

		//	量指定の場合に先頭から量分
		static void GetList(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, int num) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				tmpList.Add(unitInfo);
				// The entry is added before num is checked, so num of 0 or less still yields one
				// entry from a non-empty list; num 3 on five entries yields the first three.
				num--;
				if (num <= 0) {
					break;
				}
			}
			SetOutputList(inputList, outputList, tmpList);
		}

		//	量指定の場合に先頭から量分
		static void GetList(List<ServerCardInfo> inputList, List<ServerCardInfo> outputList, int num) {
			List<ServerCardInfo> tmpList = new List<ServerCardInfo>();
			foreach (ServerCardInfo unitInfo in inputList) {
				tmpList.Add(unitInfo);
				// Same counting as the unit version: a non-positive num still keeps the first
				// card, and an empty list yields nothing.
				num--;
				if (num <= 0) {
					break;
				}
			}
			SetOutputList(inputList, outputList, tmpList);
		}
		#endregion
		
		#region GetListByCondition

		/// <summary>
		/// Null entries and dead units are dropped; the rest keep their order.
		/// </summary>
		static void GetUnitInfoList(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null && !unitInfo.IsDead) {
					tmpList.Add(unitInfo);
				}
			}
			SetOutputList(inputList, outputList, tmpList);
		}

		/// <summary>
		/// Behaves like GetUnitListByHandle: each unit's CardHandle is compared with idx, and
		/// Op.Not keeps every unit except the match.
		/// </summary>
		static void GetUnitListByIndex(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, CardHandle idx, Op op) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					if (CheckType(op, unitInfo.CardHandle, idx)) {
						tmpList.Add(unitInfo);
					}
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		static void GetUnitListByCardId(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, int id, Op op) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					// The card id's Val is cast to int and compared with id under op; null units
					// are skipped.
					if (CheckType(op, (int)unitInfo.CardInfo.BaseCardInfo.CardId.Val, id)) {
						tmpList.Add(unitInfo);
					}
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		static void GetUnitListByHandle(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, CardHandle handle, Op op) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					if (CheckType(op, unitInfo.CardHandle, handle)) {
						tmpList.Add(unitInfo);
					}
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		static void GetUnitListByBP(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, int bp, Op op) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					// The compared value is GetBp(true), checked against bp with op.
					if (CheckType(op, unitInfo.GetBp(true), bp)) {
						tmpList.Add(unitInfo);
					}
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		static void GetUnitListByLevel(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, int level, Op op) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					if (CheckType(op, unitInfo.Lv, level)) {
						tmpList.Add(unitInfo);
					}
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		// 注目行動対象に選択したアクティブか
		static void GetUnitListByActive(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, bool isAct, bool isTgt = false) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					// With isTgt set, a unit chosen as an attack target passes even when its
					// activation state does not match isAct.
					if (unitInfo.Activate == isAct || ( isTgt && unitInfo.FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.AttackSelectActive) != null ))	//	攻撃ターゲットされていたらアクティブ状態にしてみる
						tmpList.Add(unitInfo);
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		/// <summary>
		/// Keeps units whose flag equals the requested value, so passing false selects units
		/// without the flag; the same holds for the over-clock, attack and block filters below.
		/// </summary>
		static void GetUnitListBySummonsBuzz(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, bool isSummonsBuzz) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					if (unitInfo.IsSummonsBuzz == isSummonsBuzz)
						tmpList.Add(unitInfo);
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		static void GetUnitListByOverClock(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, bool isOver) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					if (unitInfo.IsOverClock == isOver)
						tmpList.Add(unitInfo);
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}
		
		static void GetUnitListByAttack(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, bool isAtk) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					if (unitInfo.IsAttack == isAtk) {
						tmpList.Add(unitInfo);
					}
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		static void GetUnitListByBlock(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, bool isBlk) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			foreach (ServerUnitInfo unitInfo in inputList) {
				if (unitInfo != null) {
					if (unitInfo.IsBlock == isBlk)
						tmpList.Add(unitInfo);
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}
		
		static void GetUnitListByCategory(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, CardCategory category, Op op, bool isEvolve = true, bool isAlive = false) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			// Dummy category matches every non-null unit, whatever op is. isAlive also drops dead units.
			if (category == CardCategory.Dummy) {
				//	種族が参照不能なのでコピー
				foreach (ServerUnitInfo unitInfo in inputList) {
					if (unitInfo != null && !(isAlive && unitInfo.IsDead)) {
						tmpList.Add(unitInfo);
					}
				}
			} else {
				foreach (ServerUnitInfo unitInfo in inputList) {
					if (unitInfo != null && !(isAlive && unitInfo.IsDead)) {
						if (CheckType(op, (int)unitInfo.CardInfo.BaseCardInfo.Category, (int)category)) {
							tmpList.Add(unitInfo);
						} else if (isEvolve == true && category == CardCategory.Monster && CheckType(op, (int)unitInfo.CardInfo.BaseCardInfo.Category, (int)CardCategory.EvoMonster)) {
							tmpList.Add(unitInfo);
						}
					}
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}

		//	エレメント
		static void GetUnitListByElem(List<ServerUnitInfo> inputList, List<ServerUnitInfo> outputList, CardColor elem, Op op) {
			List<ServerUnitInfo> tmpList = new List<ServerUnitInfo>();
			// Dummy element matches every non-null unit, whatever op is.
			if (elem == CardColor.Dummy) {
				//	属性が参照不能なのでコピー
				foreach (ServerUnitInfo unitInfo in inputList) {
					if (unitInfo != null) {
						tmpList.Add(unitInfo);
					}
				}
			} else {
				foreach (ServerUnitInfo unitInfo in inputList) {
					if (unitInfo != null) {
						// The element is compared as an int under op, and null units are skipped
						// in both branches.
						if (CheckType(op, (int)unitInfo.CardInfo.BaseCardInfo.Element, (int)elem)) {
							tmpList.Add(unitInfo);
						}
					}
				}
			}
			
			SetOutputList(inputList, outputList, tmpList);
		}
		#endregion
	}
}
