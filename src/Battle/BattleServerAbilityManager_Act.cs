/*
 * Ability effect handlers for the battle server, each taking the ability info, the efficacy data,
 * an effect span and a timing, and returning whether the effect took hold. They read their targets
 * from state shared across the manager: the unit and card target lists, the target player slots
 * m_tarPlayer1 and m_tarPlayer2, and the random-pick count, all of which are expected to be filled
 * before a handler runs. Each handler records one or more effect types for the span through
 * SetEffType and passes the actual game change to helpers for special effects, destroying,
 * bouncing, drawing, discarding, trash recovery, life and CP. Some handlers also rewrite that
 * shared state: DeleteTgt narrows the target lists in place, and DisCardX clears or swaps the
 * player slots. Of these handlers, only the two player-damage ones pass timing on.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Battle {
	/// <summary>
	/// アビリティ効果 Action と Sp
	/// </summary>
	namespace Server.Ability
	{
	    public partial class BattleServerAbilityManager
	    {
            /// <summary>
			/// 標的No.は攻撃対象に選択されない
			/// </summary>
			bool NotSelectedAtkTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				// With no unit targets the handler returns false before any effect type is
				// recorded, so nothing is marked for this span.
				if (0 == this.TarUnitList.Count) return false;

				// NoEffect and UnTargeted are both recorded before AddSpEffect runs, so they stay
				// set even when AddSpEffect returns false.
				SetEffType(Ability_EffectType.NoEffect, span);
				SetEffType(Ability_EffectType.UnTargeted, span);

				// EfficacyParams goes through unchanged under the fixed NoAttackSelected label,
				// and the handler's result is whatever AddSpEffect returns.
				return AddSpEffect(
					ablInfo,
					ServerUnitLabelDefine.SpEffectLabel.NoAttackSelected,
					efficacy.EfficacyType,
					span,
					efficacy.EfficacyParams
				);
			}

			/// <summary>
			/// ability 0パラメータ上書き
			/// </summary>
			bool OverWriteAbility0param(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				if (0 == this.TarUnitList.Count) return false;
				SetEffType(Ability_EffectType.NoEffect, span);
				// Param is EfficacyParams shifted left by one. Slot 0 of the efficacy picks the
				// label, slots 1 to 4 become Param[0] to Param[3], and Param[4] is zero. For
				// example, EfficacyParams {7, 10, 20, 30, 40} gives label 7 and Param {10, 20, 30,
				// 40, 0}. EfficacyParams must hold at least five entries or the indexing fails.
				int[] Param = new int[5];

				Param[0] = efficacy.EfficacyParams[1];
				Param[1] = efficacy.EfficacyParams[2];
				Param[2] = efficacy.EfficacyParams[3];
				Param[3] = efficacy.EfficacyParams[4];
				Param[4] = 0;

				// The label is cast from the first efficacy parameter without a range check. The
				// literal 0 matches the 0 in this handler's name, and OverWriteAbility's outcome
				// is not inspected.
				OverWriteAbility(ablInfo.m_UsePlayer, 0, ablInfo.m_UseCardHandle, (ServerUnitLabelDefine.SpEffectLabel)efficacy.EfficacyParams[0], span, Param);

				// Once a unit target exists, this handler returns true whether or not the
				// overwrite changed anything.
				return true;
			}


			/// <summary>
			/// abilityスパエフェクト追加
			/// </summary>
			bool AddAbilityX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				if (0 == this.TarUnitList.Count) return false;
				SetEffType(Ability_EffectType.NoEffect, span);
				// The parameters are shifted the same way as in OverWriteAbility0param. Here the
				// first efficacy parameter supplies the special-effect label, so data can attach
				// any label through this one handler.
				int[] Param = new int[5];

				Param[0] = efficacy.EfficacyParams[1];
				Param[1] = efficacy.EfficacyParams[2];
				Param[2] = efficacy.EfficacyParams[3];
				Param[3] = efficacy.EfficacyParams[4];
				Param[4] = 0;

				return AddSpEffect(
					ablInfo,
					(ServerUnitLabelDefine.SpEffectLabel)efficacy.EfficacyParams[0],
					efficacy.EfficacyType,
					span,
					Param
				);
			}

			/// <summary>
			/// 対象を場から墓地に送る
			/// </summary>
			bool KillTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				// An empty unit target list returns false before UnitDestroy is called.
				if (0 == this.TarUnitList.Count) return false;
				bool result = false;

				// ParamX is passed through untouched. Kill is recorded only when UnitDestroy
				// reports success; otherwise false is returned and no effect type is set.
				if( UnitDestroy( ablInfo, efficacy.EfficacyType, span, efficacy.ParamX ) )
				{
					SetEffType( Ability_EffectType.Kill, span );
					result = true;
				}

				return result;
			}

			/// <summary>
			/// 対象を除外する
			/// </summary>
			bool DeleteTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
                // Unlike most unit handlers, there is no early return on empty targets, because
                // either the unit list or the card list may hold the targets.
                bool result = false;

                // When a random count is set, both target lists are narrowed in place. The fields
                // keep only the picked subset after this handler returns.
                if (m_RandomSelectNum > 0)
                {
                    if (TarUnitList.Count > 0)
                    {
                        // The list is copied first because it is cleared and then refilled by
                        // GetRandomChoiceUnit, which picks from the copy.
                        var buffer = new List<ServerUnitInfo>(TarUnitList);
                        TarUnitList.Clear();
                        GetRandomChoiceUnit(buffer, TarUnitList, m_RandomSelectNum);
                    }

                    if (TarCardList.Count > 0)
                    {
                        // The card list is narrowed the same way, using the same m_RandomSelectNum
                        // as the unit list.
                        var buffer = new List<ServerCardInfo>(TarCardList);
                        TarCardList.Clear();
                        GetRandomChoiceCard(buffer, TarCardList, m_RandomSelectNum);
                    }
                }

				// The card branch below assigns result again. When both lists are non-empty, the
				// final result reflects only the card removal. For example, if UnitBreak gives
				// true and the card removal gives false, the handler returns false and records no
				// Delete.
				if (TarUnitList.Count > 0)
				{
                    result = UnitBreak(ablInfo, efficacy.EfficacyType, span, efficacy.ParamX);
				}

				if (TarCardList.Count > 0)
				{
					// CardTargetListType derives, from the current ability and the m_IsSecond
					// flag, the zone the card targets sit in, and that zone picks the removal
					// helper.
					Ability_TargetType areaType = CardTargetListType(this.m_Ability, this.m_IsSecond, true);
					switch (areaType)
					{
						case Ability_TargetType.Reserve:
                            // Each zone helper receives the whole narrowed list and its full
                            // count, so every listed card is processed.
                            result = BreakTriggerZoneCard(m_tarPlayer1, TarCardList, TarCardList.Count, true);
							break;
						case Ability_TargetType.Hand:
							result = BreakHandCard(m_tarPlayer1, TarCardList, TarCardList.Count, true);
							break;
						case Ability_TargetType.Trash:
							result = CemeteryAddCard( ablInfo, m_tarPlayer1, TarCardList, TarCardList.Count, true );
							break;
						case Ability_TargetType.Deck:
							{
								// BreakDeckCard takes separate self and opponent arguments. Only
								// the one matching m_tarPlayer1 is filled and the other stays
								// null.
								ServerPlayerInfo myPlayer = null;
								ServerPlayerInfo opPlayer = null;

							
								if (this.m_tarPlayer1 == this.m_SelfPlayer) myPlayer = this.m_tarPlayer1;
								else opPlayer = this.m_tarPlayer1;

								result = BreakDeckCard(myPlayer, opPlayer, TarCardList, TarCardList.Count, true);
								break;
							}
						// For Exclusion and any unlisted zone, result keeps its value from the
						// unit step, or false if there were no unit targets.
						case Ability_TargetType.Exclusion:
							break;
						default:
							break;
					}
				}
                if (result)
                {
                    // Delete is recorded once for the span, whichever of units or cards succeeded.
                    SetEffType(Ability_EffectType.Delete, span);
                }
				return result;
			}

            /// <summary>
            /// 対象をバウンス
            /// </summary>
            ///
			bool BounceTgt(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				bool result = false;

                // The players come from the battle-wide singleton rather than the target slots.
                // Both are handed to UnitBounce, which works out each unit's owner side.
                ServerPlayerInfo myPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
                ServerPlayerInfo opPlayer = BattleServer.Instance.BattleInfo.OpponentPlayer;

                // This handler has no empty-target guard, so UnitBounce decides what happens when
                // there are no unit targets. Bounce is recorded only on success.
                result = UnitBounce( ablInfo, myPlayer, opPlayer, efficacy.EfficacyType, span, efficacy.ParamX );
				
                if (result)
                {
                    SetEffType(Ability_EffectType.Bounce, span);
                }
				return result;
			}


			/// <summary>
			/// 標的No.はブロック出来ない
			/// </summary>
			bool NotSelectBlock(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				if (0 == this.TarUnitList.Count) return false;
				// This handler records NotBlock itself rather than NoEffect, and it records it
				// before AddSpEffect, regardless of that call's outcome.
				SetEffType(Ability_EffectType.NotBlock, span);

				return AddSpEffect(
					ablInfo,
					ServerUnitLabelDefine.SpEffectLabel.NotBlock,
					efficacy.EfficacyType,
					span,
					efficacy.EfficacyParams
				);
			}


			/// <summary>
			/// 標的No.は攻撃を強制される
			/// </summary>
			bool ForceActDuel(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				// The body is identical to ForceAttack. Both attach the ForceDuel label with the
				// efficacy parameters as given.
				if (0 == this.TarUnitList.Count) return false;
				SetEffType(Ability_EffectType.NoEffect, span);

				return AddSpEffect(
					ablInfo,
					ServerUnitLabelDefine.SpEffectLabel.ForceDuel,
					efficacy.EfficacyType,
					span,
					efficacy.EfficacyParams
				);
			}


			/// <summary>
			/// 標的No.は攻撃を強制される
			/// </summary>
			bool ForceAttack(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				// The same ForceDuel label is used as in ForceActDuel, so data that uses either
				// handler produces the same special effect.
				if (0 == this.TarUnitList.Count) return false;
				SetEffType(Ability_EffectType.NoEffect, span);

				return AddSpEffect(
					ablInfo,
					ServerUnitLabelDefine.SpEffectLabel.ForceDuel,
					efficacy.EfficacyType,
					span,
					efficacy.EfficacyParams
				);
			}

            /// <summary>
            /// jpbp使用
            /// </summary>
            bool UseSpAbility(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                if (0 == this.TarUnitList.Count) return false;
                SetEffType(Ability_EffectType.NoEffect, span);

                // The first efficacy parameter is passed separately as the ability selector, and
                // the full parameter array is passed as well. The handler returns true without
                // checking ActionSpAbility.
                this.ActionSpAbility(efficacy.EfficacyParams[0],efficacy.EfficacyType, span, efficacy.EfficacyParams);

                return true;
            }

            /// <summary>
            /// CP加算
            /// </summary>
            bool AddMana(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // There is no target check here. AddMana is recorded before the CP change,
                // EfficacyParams[0] is the amount, and the handler always returns true.
                SetEffType(Ability_EffectType.AddMana, span);

                this.AddCp(efficacy.EfficacyParams[0], efficacy.EfficacyType, span);

                return true;
            }


            #region [----ドロー関連----]

            /// <summary>
			/// Cardをx枚ドローする
			/// </summary>
			bool DrawCard(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
                // Dummy is the category the unfiltered draw handlers in this region use, in
                // contrast to the typed draws that pass Monster, Trigger and the like.
                // GetDrawCardList decides how it is treated.
                CardCategory cardType = CardCategory.Dummy;
                // GetDrawCardList builds the candidate cards for the given player and count, and
                // DrawHandCard moves them to that player's hand.
                bool result = DrawHandCard( m_tarPlayer1, GetDrawCardList( ablInfo, m_tarPlayer1, cardType, efficacy.EfficacyParams[0] ) );
                // The second target slot is optional. When it is set, the same draw runs for that
                // player too.
                if (this.m_tarPlayer2 != null)
                {
                    // The &= operator does not short-circuit, so player 2 still draws when player
                    // 1's draw failed. Both must succeed for the effect to count. For example, if
                    // player 1's draw gives false and player 2's gives true, the result is false
                    // and no DeckCardDraw is recorded.
                    result &= DrawHandCard(m_tarPlayer2, GetDrawCardList(ablInfo, m_tarPlayer2, cardType, efficacy.EfficacyParams[0]));
                }
                if (result)
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                }

				return result;
			}

            /// <summary>
			/// Cardをx枚ドローする
			/// </summary>
			bool DrawMonsterOrEvoCard(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
                // The array overload of GetDrawCardList accepts several categories at once, here
                // normal and Evo monsters.
                CardCategory[] cardTypes = new CardCategory[] { CardCategory.Monster, CardCategory.EvoMonster };
                bool result = DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardTypes, efficacy.EfficacyParams[0]));
                if (this.m_tarPlayer2 != null)
                {
                    result &= DrawHandCard(m_tarPlayer2, GetDrawCardList(ablInfo, m_tarPlayer2, cardTypes, efficacy.EfficacyParams[0]));
                }

                if (result)
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                }
                return result;
			}

            /// <summary>
            /// Evoカードをx枚ドローする
            /// </summary>
            bool DrawEvoX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // This handler follows the same pattern as DrawCard but restricts the draw to
                // EvoMonster cards.
                CardCategory cardType = CardCategory.EvoMonster;
                bool result = DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, efficacy.EfficacyParams[0]));
                if (this.m_tarPlayer2 != null)
                {
                    result &= DrawHandCard(m_tarPlayer2, GetDrawCardList(ablInfo, m_tarPlayer2, cardType, efficacy.EfficacyParams[0]));
                }

                if (result)
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                }
                return result;
            }

            /// <summary>
			/// トリガーをx枚ドローする
			/// </summary>
			bool DrawTriggerX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
                // The same pattern as DrawCard, restricted to Trigger cards.
                CardCategory cardType = CardCategory.Trigger;
                bool result = DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, efficacy.EfficacyParams[0]));
                if (this.m_tarPlayer2 != null)
                {
                    result &= DrawHandCard(m_tarPlayer2, GetDrawCardList(ablInfo, m_tarPlayer2, cardType, efficacy.EfficacyParams[0]));
                }

                if (result)
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                }
                return result;
			}

            /// <summary>
			/// ガードをx枚ドローする
			/// </summary>
			bool DrawInterceptX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
                // The same pattern as DrawCard, restricted to Intercept cards.
                CardCategory cardType = CardCategory.Intercept;
                bool result = DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, efficacy.EfficacyParams[0]));
                if (this.m_tarPlayer2 != null)
                {
                    result &= DrawHandCard(m_tarPlayer2, GetDrawCardList(ablInfo, m_tarPlayer2, cardType, efficacy.EfficacyParams[0]));
                }

                if (result)
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                }
                return result;
			}

            /// <summary>
			/// 戦術をx枚ドローする
			/// </summary>
			bool DrawTacticsX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
                // The same pattern as DrawCard, restricted to Tactics cards.
                CardCategory cardType = CardCategory.Tactics;
                bool result = DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, efficacy.EfficacyParams[0]));
                if (this.m_tarPlayer2 != null)
                {
                    result &= DrawHandCard(m_tarPlayer2, GetDrawCardList(ablInfo, m_tarPlayer2, cardType, efficacy.EfficacyParams[0]));
                }

                if (result)
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                }
                return result;
			}

            /// <summary>
			/// カードXを捨てて、カードXをドローする
			/// </summary>
			bool DisCardXDrawX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
                CardCategory cardType = CardCategory.Dummy;
                // This body performs only the draw, for m_tarPlayer1 alone. On success it records
                // DisCardHand together with DeckCardDraw for the span.
                if (DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, efficacy.EfficacyParams[0])))
				{
					SetEffType(Ability_EffectType.DisCardHand, span);
					SetEffType(Ability_EffectType.DeckCardDraw, span);
					return true;
				}
				return false;
			}

            /// <summary>
            /// カードXを引く、トリガーが引かれたらもう一枚引く
            /// </summary>
            bool CardDrawAndExDrawTrigger(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                CardCategory cardType = CardCategory.Dummy;
                // The drawn list is kept in a variable so it can be inspected after DrawHandCard
                // moves the cards.
                List<ServerCardInfo> drawCardList = GetDrawCardList(ablInfo, m_tarPlayer1, cardType, efficacy.EfficacyParams[0]);
                if (DrawHandCard( m_tarPlayer1, drawCardList ))
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                    // At most one extra card is drawn, even if several Triggers came up. The extra
                    // draw's result is ignored, and true is returned once the first draw succeeds.
                    foreach (ServerCardInfo card in drawCardList)
                    {
                        if (card.BaseCardInfo.Category == CardCategory.Trigger)
                        {
                            DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, 1 ));
                            break;
                        }
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// カードXを引く、Evoが引かれたらもう一枚引く
            /// </summary>
            bool CardDrawAndExDrawEvo(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                CardCategory cardType = CardCategory.Dummy;
                List<ServerCardInfo> drawCardList = GetDrawCardList(ablInfo, m_tarPlayer1, cardType, efficacy.EfficacyParams[0]);
                if (DrawHandCard(m_tarPlayer1, drawCardList))
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                    // This mirrors CardDrawAndExDrawTrigger but checks for EvoMonster. Only
                    // m_tarPlayer1 draws; the second target slot is not used.
                    foreach (ServerCardInfo card in drawCardList)
                    {
                        if (card.BaseCardInfo.Category == CardCategory.EvoMonster)
                        {
                            DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, 1));
                            break;
                        }
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 属性X・カードCをY枚ドローする
            /// </summary>
            bool DrawXElementInterceptY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                CardCategory cardType = CardCategory.Intercept;
                // EfficacyParams[0] is cast to CardColor as the element filter, and
                // EfficacyParams[1] is the count. Unlike the single-parameter draws, this one
                // needs two parameters.
                if (DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, (CardColor)efficacy.EfficacyParams[0], efficacy.EfficacyParams[1])) )
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 属性X・カードCをY枚ドローする
            /// </summary>
            bool DrawXElementMonsterY(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                CardCategory cardType = CardCategory.Monster;
                // The same pattern as DrawXElementInterceptY, with Monster as the category.
                if (DrawHandCard(m_tarPlayer1, GetDrawCardList(ablInfo, m_tarPlayer1, cardType, (CardColor)efficacy.EfficacyParams[0], efficacy.EfficacyParams[1])))
                {
                    SetEffType(Ability_EffectType.DeckCardDraw, span);
                    return true;
                }
                return false;
            }
            #endregion


            #region [----trash回収----]

            /// <summary>
            /// 特定の種類・ランク以下のカードをランダムでx枚捨て場から手札に加える
            /// </summary>
            bool Back2HandTrashRandomX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // handDrawNum starts as the free room in the target's hand: the hand limit minus
                // the current hand size.
                int handDrawNum = BattleDefine.NumHandCards - GetCardNum(this.m_tarPlayer1, Ability_TargetType.Hand);
                // A full hand returns false before the trash is read.
                if (handDrawNum == 0) return false;
                // The count is capped by EfficacyParams[0]. For example, with room for 2 cards, a
                // parameter of 3 keeps 2, while a parameter of 1 lowers it to 1.
                if (efficacy.EfficacyParams[0] < handDrawNum) handDrawNum = efficacy.EfficacyParams[0];

                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                GetCardInfoList(this.m_tarPlayer1, Ability_TargetType.Trash, choiceList, true, true);
                // choiceList's index table goes through CreateRandomTable with handDrawNum, and
                // the result is written back into choiceList itself. Afterwards choiceList is read
                // as the picked cards.
                ReplaceIdList(choiceList, CreateRandomTable(CreateIndexTable(choiceList), handDrawNum), choiceList);

                // In this handler the empty check comes after the random step, whereas the
                // category variants below check before it.
                if (0 == choiceList.Count) return false;
                SetEffType(Ability_EffectType.TrashCardDraw, span);

                //墓地から引き抜く
                this.CemeteryExtractCard(ablInfo, this.m_tarPlayer1, choiceList, handDrawNum);
                // The cards are first extracted from the trash using handDrawNum, then added to
                // the hand using the picked list's size. AddHandCard's result is not checked.
                this.AddHandCard(this.m_tarPlayer1, choiceList, choiceList.Count, false, ablInfo.m_FromCemetary);
                return true;
            }

            /// <summary>
            /// 捨て札上からX枚手札へ
            /// </summary>
            bool TrashToHandTopOfX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // The room-and-cap calculation is the same as in Back2HandTrashRandomX.
                int handDrawNum = BattleDefine.NumHandCards - GetCardNum(this.m_tarPlayer1, Ability_TargetType.Hand);
                if (handDrawNum == 0) return false;
                if (efficacy.EfficacyParams[0] < handDrawNum) handDrawNum = efficacy.EfficacyParams[0];

                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                GetCardInfoList(this.m_tarPlayer1, Ability_TargetType.Trash, choiceList, true, true);
                // There is no random step. The whole trash list is kept, and which cards move
                // depends on the list order from GetCardInfoList and how the helpers apply the
                // count.
                if (0 == choiceList.Count) return false;
                SetEffType(Ability_EffectType.TrashCardDraw, span);


                //墓地から引き抜く
                this.CemeteryExtractCard(ablInfo, this.m_tarPlayer1, choiceList, handDrawNum);
                // handDrawNum is passed even when the trash holds fewer cards than that.
                this.AddHandCard(this.m_tarPlayer1, choiceList, handDrawNum, false, ablInfo.m_FromCemetary);
                return true;
            }


            /// <summary>
            /// 対象カードをX枚捨て場から手札へ
            /// </summary>
            bool TrashToHandX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // This handler uses the same room-and-cap calculation but takes cards from the
                // pre-selected TarCardList instead of reading the trash itself. The cards are
                // treated as belonging to m_tarPlayer1.
                int handDrawNum = BattleDefine.NumHandCards - GetCardNum(this.m_tarPlayer1, Ability_TargetType.Hand);
                if (handDrawNum == 0) return false;
                if (efficacy.EfficacyParams[0] < handDrawNum) handDrawNum = efficacy.EfficacyParams[0];

                if (0 == TarCardList.Count) return false;
                SetEffType(Ability_EffectType.TrashCardDraw, span);


                //墓地から引き抜く
                this.CemeteryExtractCard(ablInfo, this.m_tarPlayer1, TarCardList, handDrawNum);
                this.AddHandCard(this.m_tarPlayer1, TarCardList, handDrawNum, false, ablInfo.m_FromCemetary);
                return true;
            }


            /// <summary>
            /// 捨て場から手札へ(モンスター)
            /// </summary>
            bool TrashToHandMonsterRandomX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // The room-and-cap calculation is the same as in the other trash-recovery
                // handlers.
                int handDrawNum = BattleDefine.NumHandCards - GetCardNum(this.m_tarPlayer1, Ability_TargetType.Hand);
                if (handDrawNum == 0) return false;
                if (efficacy.EfficacyParams[0] < handDrawNum) handDrawNum = efficacy.EfficacyParams[0];

                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                GetCardInfoList(this.m_tarPlayer1, Ability_TargetType.Trash, choiceList, true, true);
                // The list is filtered in place, with the same list as source and destination,
                // keeping only cards whose category equals Monster.
                GetCardInfoListByCategory(choiceList, choiceList, CardCategory.Monster, Op.Equal);
                // The empty check comes after filtering. It is true when the trash exists but
                // holds no monsters, and then no effect type is recorded.
                if (0 == choiceList.Count) return false;
                SetEffType(Ability_EffectType.TrashCardDraw, span);

                // The random pick runs only after the effect type is recorded, so a successful
                // recovery always has TrashCardDraw set.
                ReplaceIdList(choiceList, CreateRandomTable(CreateIndexTable(choiceList), handDrawNum), choiceList);


                //墓地から引き抜く
                this.CemeteryExtractCard(ablInfo, this.m_tarPlayer1, choiceList, choiceList.Count);
                // Both the extraction and the hand addition use the picked list's own size, not
                // handDrawNum.
                this.AddHandCard(this.m_tarPlayer1, choiceList, choiceList.Count, false, ablInfo.m_FromCemetary);
                return true;
            }


            /// <summary>
            /// 捨て場から手札へ(トリガー)
            /// </summary>
            bool TrashToHandTriggerRandomX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                int handDrawNum = BattleDefine.NumHandCards - GetCardNum(this.m_tarPlayer1, Ability_TargetType.Hand);
                if (handDrawNum == 0) return false;
                if (efficacy.EfficacyParams[0] < handDrawNum) handDrawNum = efficacy.EfficacyParams[0];

                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                GetCardInfoList(this.m_tarPlayer1, Ability_TargetType.Trash, choiceList, true, true);
                // The same flow as the Monster variant, filtered to Trigger cards.
                GetCardInfoListByCategory(choiceList, choiceList, CardCategory.Trigger, Op.Equal);
                if (0 == choiceList.Count) return false;
                SetEffType(Ability_EffectType.TrashCardDraw, span);

                ReplaceIdList(choiceList, CreateRandomTable(CreateIndexTable(choiceList), handDrawNum), choiceList);

                //墓地から引き抜く
                this.CemeteryExtractCard(ablInfo, this.m_tarPlayer1, choiceList, choiceList.Count);
                this.AddHandCard(this.m_tarPlayer1, choiceList, choiceList.Count, false, ablInfo.m_FromCemetary);
                return true;
            }


            /// <summary>
            /// 捨て場から手札へ(ガード)
            /// </summary>
            bool TrashToHandInterceptRandomX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                int handDrawNum = BattleDefine.NumHandCards - GetCardNum(this.m_tarPlayer1, Ability_TargetType.Hand);
                if (handDrawNum == 0) return false;
                if (efficacy.EfficacyParams[0] < handDrawNum) handDrawNum = efficacy.EfficacyParams[0];

                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                GetCardInfoList(this.m_tarPlayer1, Ability_TargetType.Trash, choiceList, true, true);
                // The same flow as the Monster variant, filtered to Intercept cards.
                GetCardInfoListByCategory(choiceList, choiceList, CardCategory.Intercept, Op.Equal);
                if (0 == choiceList.Count) return false;
                SetEffType(Ability_EffectType.TrashCardDraw, span);

                ReplaceIdList(choiceList, CreateRandomTable(CreateIndexTable(choiceList), handDrawNum), choiceList);

                //墓地から引き抜く
                this.CemeteryExtractCard(ablInfo, this.m_tarPlayer1, choiceList, choiceList.Count);
                this.AddHandCard(this.m_tarPlayer1, choiceList, choiceList.Count, false, ablInfo.m_FromCemetary);
                return true;
            }

            #endregion


            /// <summary>
			/// 対象のプレイヤーにダメージ
			/// </summary>
			bool PlayerDamage(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
			{
				// PlayerDamage is recorded before AddLife runs, and the handler returns true
				// whatever AddLife reports.
				SetEffType(Ability_EffectType.PlayerDamage, span);

				// The parameter is negated, so a positive value lowers life. For example,
				// EfficacyParams[0] = 3 calls AddLife with -3. Timing is passed on to AddLife.
				this.AddLife(ablInfo, -efficacy.EfficacyParams[0], efficacy.EfficacyType, span, timing);
				return true;
			}


            /// <summary>
            /// 対象ユニットに他へダメージを与えられたら非アクティブ
            /// </summary>
            bool PlayerDamage_AndSetNonActive(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // Unit targets are required even though the damage goes through AddLife. Without
                // them, nothing happens.
                if (0 == this.TarUnitList.Count) return false;
                // Only when the damage applies is PlayerDamage recorded and Activate called with
                // false on the targets.
                if (this.AddLife(ablInfo, -efficacy.EfficacyParams[0], efficacy.EfficacyType, span, timing))
                {
                    SetEffType(Ability_EffectType.PlayerDamage, span);
                    if (this.Activate(ablInfo, false, efficacy.EfficacyType, span))
                    {
                        // ExpendActive is recorded only if Activate succeeds. The handler's return
                        // value depends on the damage alone.
                        SetEffType(Ability_EffectType.ExpendActive, span);
                    }
                    return true;
                }
                return false;
            }


            /// <summary>
            /// 手札からランダムでx枚捨てる
            /// </summary>
            bool DisCardX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // Both target players' hands are read up front, and the four branches below depend
                // on which of them is empty.
                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                List<ServerCardInfo> choiceList2 = new List<ServerCardInfo>();
                GetCardInfoList(this.m_tarPlayer1, Ability_TargetType.Hand, choiceList, true, true);
                GetCardInfoList(this.m_tarPlayer2, Ability_TargetType.Hand, choiceList2, true, true);

                if (choiceList.Count + choiceList2.Count == 0) return false;

                if (choiceList.Count == 0 && choiceList2.Count == 0) return false;
                else if (choiceList.Count > 0 && choiceList2.Count == 0)
                {
                    // Only player 1 has cards. Their hand is narrowed to a random pick of
                    // EfficacyParams[0], and on a successful discard slot 2 is cleared, leaving
                    // player 1 as the sole target.
                    ReplaceIdList(choiceList, CreateRandomTable(CreateIndexTable(choiceList), efficacy.EfficacyParams[0]), choiceList);
                    if (this.BreakHandCard(this.m_tarPlayer1, choiceList, efficacy.EfficacyParams[0], false))
                    {
                        this.m_tarPlayer2 = null;
                    }
                }
                else if (choiceList.Count == 0 && choiceList2.Count > 0)
                {
                    // Only player 2 has cards. On success, player 2 moves into slot 1 and slot 2
                    // is cleared, so readers of the slots find the discarding player first.
                    ReplaceIdList(choiceList2, CreateRandomTable(CreateIndexTable(choiceList2), efficacy.EfficacyParams[0]), choiceList2);
                    if (this.BreakHandCard(this.m_tarPlayer2, choiceList2, efficacy.EfficacyParams[0], false))
                    {
                        this.m_tarPlayer1 = this.m_tarPlayer2;
                        this.m_tarPlayer2 = null;
                    }
                }
                else
                {
                    // Both hands have cards. Each is picked at random separately, and a player
                    // whose discard fails is cleared from their slot.
                    ReplaceIdList(choiceList, CreateRandomTable(CreateIndexTable(choiceList), efficacy.EfficacyParams[0]), choiceList);
                    ReplaceIdList(choiceList2, CreateRandomTable(CreateIndexTable(choiceList2), efficacy.EfficacyParams[0]), choiceList2);
                    if (!this.BreakHandCard(this.m_tarPlayer1, choiceList, efficacy.EfficacyParams[0], false))
                    {
                        m_tarPlayer1 = null;
                    }
                    if (!this.BreakHandCard(this.m_tarPlayer2, choiceList2, efficacy.EfficacyParams[0], false))
                    {
                        m_tarPlayer2 = null;
                    }
                }

                // DisCardHand is recorded while either slot is still set. In the single-player
                // branches a failed discard leaves the slots untouched, so the effect is still
                // recorded, and the handler returns true in every case that passes the empty
                // check.
                if(m_tarPlayer1 != null || m_tarPlayer2 != null)
                {
                    SetEffType(Ability_EffectType.DisCardHand, span);
                }

                return true;
            }


            /// <summary>
            /// 手札を全て捨てる
            /// </summary>
            bool DisCardAllHand(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                GetCardInfoList(this.m_tarPlayer1, Ability_TargetType.Hand, choiceList, true, true);
                if (0 == choiceList.Count) return false;

                // The count equals the whole hand size, so every card in the target's hand is
                // discarded. DisCardHand is recorded only when BreakHandCard succeeds.
                if (this.BreakHandCard(this.m_tarPlayer1, choiceList, choiceList.Count, false))
                {
                    SetEffType(Ability_EffectType.DisCardHand, span);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// リザーブからランダムでx枚捨てる
            /// </summary>
            bool DisCardReserveRandomX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // The target slots are copied into locals, and these locals are used for both
                // reads and discards.
                ServerPlayerInfo p1 = this.m_tarPlayer1;
                ServerPlayerInfo p2 = this.m_tarPlayer2;

                List<ServerCardInfo> choiceList1 = new List<ServerCardInfo>();
                List<ServerCardInfo> choiceList2 = new List<ServerCardInfo>();                
                GetCardInfoList(p1, Ability_TargetType.Reserve, choiceList1, true, true);
                GetCardInfoList(p2, Ability_TargetType.Reserve, choiceList2, true, true);

                if (choiceList1.Count + choiceList2.Count == 0) return false;
                // DisCardReserve is recorded as soon as either reserve has cards, before the
                // discards run. The discard results are not checked, and the handler returns true.
                SetEffType(Ability_EffectType.DisCardReserve, span);

                if (choiceList1.Count > 0)
                {
                    // Each player's reserve is picked at random separately with the same count
                    // EfficacyParams[0], then every picked card is discarded.
                    ReplaceIdList(choiceList1, CreateRandomTable(CreateIndexTable(choiceList1), efficacy.EfficacyParams[0]), choiceList1);
                    this.BreakTriggerZoneCard(p1, choiceList1, choiceList1.Count, false);
                }

                if (choiceList2.Count > 0)
                {
                    ReplaceIdList(choiceList2, CreateRandomTable(CreateIndexTable(choiceList2), efficacy.EfficacyParams[0]), choiceList2);
				    this.BreakTriggerZoneCard(p2, choiceList2, choiceList2.Count, false);
                } 
                return true;
            }


            /// <summary>
            /// 相手のデッキから、x枚ドロー
            /// </summary>
            bool StealX_RivalDeck(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                // This handler uses the self and opponent fields rather than the target slots, so
                // the direction is fixed: from the opponent's deck to the user.
                ServerPlayerInfo p1 = this.m_SelfPlayer;
                ServerPlayerInfo p2 = this.m_OppoPlayer;
                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                GetCardInfoList(p2, Ability_TargetType.Deck, choiceList, true, true);

                if (0 == choiceList.Count) return false;

                // BreakDeckCard is given null for the self side, so only the opponent's deck is
                // touched. On success, the same list and count go to p1 through AddDeckCard, which
                // places them in p1's deck, not the hand.
                if (this.BreakDeckCard(null, p2, choiceList, efficacy.EfficacyParams[0], false))
                {
                    SetEffType(Ability_EffectType.NoEffect, span);
                    this.AddDeckCard(ablInfo, p1, choiceList, efficacy.EfficacyParams[0]);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 相手のハンド分、同カードをランダムにドローする
            /// </summary>
            bool CopyTgtHandRandomX(AblInfo ablInfo, CEfficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
            {
                ServerPlayerInfo p1 = this.m_tarPlayer1;

                List<ServerCardInfo> choiceList = new List<ServerCardInfo>();
                GetCardInfoList(p1, Ability_TargetType.Hand, choiceList, true, true);
                if (0 == choiceList.Count) return false;

                // The target's hand is narrowed to a random pick of EfficacyParams[0] cards to
                // copy.
                ReplaceIdList(choiceList, CreateRandomTable(CreateIndexTable(choiceList), efficacy.EfficacyParams[0]), choiceList);

                List<ServerCardInfo> addCardList = new List<ServerCardInfo>();
                foreach (ServerCardInfo card in choiceList)
                {
                    // A new card is created from each picked card's CardId, with the target
                    // player's turn and hand index. The picked originals are not removed here.
                    ServerCardInfo addCard = BattleServer.Instance.ServerCardInfoFactory.CreateCard(m_tarPlayer1.Turn, new CardID((uint)card.CardId), m_tarPlayer1.HandInfo.Index, false);
                    addCardList.Add(addCard);
                }
                // The copies go into m_tarPlayer1's hand, the same player whose hand was read.
                // Copy is recorded only if AddHandCard succeeds.
                if (this.AddHandCard(m_tarPlayer1, addCardList, addCardList.Count, false, ablInfo.m_FromCemetary))
                {
                    SetEffType(Ability_EffectType.Copy, span);
                    return true;
                }
                return false;
            }

	    }
	}
}
