/*
 * Applies individual ability efficacies on the battle server: reactivating Fortitude units,
 * penetration damage, speed moves, unblockable special effects, LP, CP and joker-gauge changes,
 * additive and multiplicative BP changes, activation and level changes, destruction, break, bounce
 * and filtered card draws. Most helpers read shared target state (TarUnitList for units,
 * m_tarPlayer1 and m_tarPlayer2 for players) and honour m_IsCheckOnly. In check-only mode they
 * only report whether targets exist and change nothing. On the applying path they change units or
 * players, then queue actions through AddAction, or through CreateAction followed by
 * ActionManagerServer.AddAction. Results are also written into shared lists such as TarBpList and
 * TarBpUnitList. In Activate, UnitDestroy, UnitBreak and UnitBounce, units protected by a matching
 * guard special effect are split off into their own guard action before the effect reaches the
 * rest.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server.Ability
{
    public partial class BattleServerAbilityManager
    {
        /// <summary>
        /// 不屈
        /// </summary>
        /// <param name="ablInfo"></param>
        public void ApplyEfficacyHukutu(AblInfo ablInfo)
        {
            // Scans both players' fields for inactive units that carry the Fortitude special
            // effect and sets them active again. It then queues one Fortitude action for each side
            // that had such a unit; a side with none gets no action.
            ServerPlayerInfo myPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
            ServerPlayerInfo opponentPlayer = BattleServer.Instance.BattleInfo.OpponentPlayer;
            // Both flags are set on every call, even when no unit on either field qualifies.
            m_IsAction = true;
            m_IsNormalAction = true;

            List<ServerUnitInfo> list = new List<ServerUnitInfo>();
            // A null ablInfo is allowed and yields CardHandle.None as the acting card handle for
            // both actions.
            CardHandle cardHandleMy = (null != ablInfo) ? ablInfo.m_UseCardHandle : CardHandle.None;
            // valMy is the out argument of every HaveSpEffect call. After the loop it holds the
            // value reported for the last unit on the field, which need not be a unit that was
            // reactivated.
            int valMy = 0;
            foreach (ServerUnitInfo unit in myPlayer.FieldInfo.UnitList)
            {
                if (HaveSpEffect(
                        unit,
                        ServerUnitLabelDefine.SpEffectLabel.Fortitude,
                        out valMy))
                {
                    // Units that are already active are left alone and not listed, so only a real
                    // state change produces an entry in the action.
                    if (!unit.Activate)
                    {
                        // 強制アクティブ効果をクリアする
                        unit.SetActivate(true);
                        unit.StateUpdate();
                        list.Add(unit);
                    }
                }
            }
            if (list.Count > 0)
            {
                // The acting player index is looked up from the field owner's turn, so the action
                // is attributed to the player whose units were reactivated.
                ActionInfoUnitAbility actionMy = CreateAction(
                    BattleServer.Instance.BattleInfo.GetTurnPlayer(myPlayer.Turn).Index,
                    cardHandleMy,
                    valMy,
                    Ability_Efficacy.Fortitude,
                    Ability_ActionType.None,
                    list,
                    true,
                    ServerUnitLabelDefine.SpEffectLabel.Fortitude
                    );
                // CreateAction may return null; nothing is queued then, but the units stay
                // reactivated.
                if (null != actionMy)
                {
                    BattleServer.Instance.ActionManagerServer.AddAction(actionMy);
                }
            }

            // The same list object is emptied and reused for the opponent's pass.
            list.Clear();
            // The opponent's action reuses the same card handle. valOpponent starts as valMy but
            // is overwritten by each HaveSpEffect call below, in the same way as valMy.
            CardHandle cardHandleOpponent = cardHandleMy;
            int valOpponent = valMy;
            foreach (ServerUnitInfo unit in opponentPlayer.FieldInfo.UnitList)
            {
                if (HaveSpEffect(
                        unit,
                        ServerUnitLabelDefine.SpEffectLabel.Fortitude,
                        out valOpponent))
                {

                    if (!unit.Activate)
                    {
                        // 強制アクティブ効果をクリアする
                        unit.SetActivate(true);
                        unit.StateUpdate();
                        list.Add(unit);
                    }
                }
            }
            if (list.Count > 0)
            {
                ActionInfoUnitAbility actionOppo = CreateAction(
                    BattleServer.Instance.BattleInfo.GetTurnPlayer(opponentPlayer.Turn).Index,
                    cardHandleOpponent,
                    valOpponent,
                    Ability_Efficacy.Fortitude,
                    Ability_ActionType.None,
                    list,
                    true,
                    ServerUnitLabelDefine.SpEffectLabel.Fortitude
                    );
                if (null != actionOppo)
                {
                    BattleServer.Instance.ActionManagerServer.AddAction(actionOppo);
                }
            }
        }

        #region 貫通処理.
        /// <summary> 貫通.
        /// </summary>
        /// <param name="atkUnit">攻撃発動側ユニット.</param>
        /// <param name="defPlayer">攻撃を受ける側のプレイヤー.</param>
        /// <returns></returns>
        public bool ApplyEfficacyPenetration(ServerUnitInfo atkUnit, ServerPlayerInfo defPlayer)
        {
            // ダメージ処理
            defPlayer.Damage(1);
            // ライフ侵食
            defPlayer.LifeReflect();

            // The damage of 1 and LifeReflect run first and unconditionally, so the defending
            // player loses life even when atkUnit is null and the method returns false.
            // TarUnitList is cleared so the Trample action is built with an empty target list.
            TarUnitList.Clear();

            if (null != atkUnit)
            {
                // The id of m_Ability goes in the value slot, the efficacy is NoEffect, and the
                // action is tagged with the Trample special-effect label.
                ActionInfoUnitAbility action = CreateAction(
                    BattleServer.Instance.BattleInfo.GetTurnPlayer(atkUnit.Turn).Index,
                    atkUnit.CardHandle,
                    m_Ability.Id,
                    Ability_Efficacy.NoEffect,
                    Ability_ActionType.None,
                    TarUnitList,
                    true,
                    ServerUnitLabelDefine.SpEffectLabel.Trample);
                if (null != action)
                {
                    BattleServer.Instance.ActionManagerServer.AddAction(action);
                    // True is returned only when an action was actually queued.
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Private.
        #region 移動関連の効果(条件付き効果発動でのみARRIVALタイミングで使用).
        /// <summary>速攻移動.
        /// </summary>
        /// <returns></returns>
        private bool ApplyEfficacySpeedMove(Ability_Timing timing)
        {
            // When the condition is not met, the method returns false even in check-only mode.
            if (!m_IsAbilityCondition)
            {   // 条件を満たしていない場合は処理を行わない.
                return false;
            }

            // In check-only mode the answer is just whether any target exists; nothing is changed.
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0)
                    return true;
                return false;
            }

            // The loop runs over a copy because null entries are removed from TarUnitList inside
            // it, and removing from the list being enumerated would break the enumeration.
            List<ServerUnitInfo> targetUnit = new List<ServerUnitInfo>(TarUnitList);
            ServerPlayerInfo player1 = null;
            ServerPlayerInfo player2 = null;

            foreach (ServerUnitInfo unit in targetUnit)
            {
                if (null != unit)
                {
                    // Every non-null target gets this flag cleared and its state refreshed,
                    // whichever side owns it.
                    unit.SetIsSummonsBuzz(false);
                    unit.StateUpdate();
                    // player1 is set to MyPlayer the first time a unit on MyPlayer's side is seen,
                    // and player2 to OpponentPlayer for the other side. A side with no target unit
                    // stays null in the update action. Example: two units that both belong to the
                    // opponent give player1 null and player2 OpponentPlayer.
                    if (null == player1 &&
                        unit.Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
                    {
                        player1 = BattleServer.Instance.BattleInfo.MyPlayer;
                    }
                    else if (null == player2 &&
                        unit.Turn == BattleServer.Instance.BattleInfo.OpponentPlayer.Turn)
                    {
                        player2 = BattleServer.Instance.BattleInfo.OpponentPlayer;
                    }
                }
                else
                {
                    TarUnitList.Remove(unit);
                }
            }

            // One ActionInfoPlayerUpdate is queued, and true returned, whenever any non-null
            // target remained.
            if (TarUnitList.Count > 0)
            {
                BattleServer.Instance.ActionManagerServer.AddAction(
                        new ActionInfoPlayerUpdate(player1, player2));
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 特殊効果付与処理.

        /// <summary>
        /// ブロックされない効果を適用
        /// </summary>
        /// <param name="info"></param>
        private bool ApplyUnBlockableTrigger(AblInfo info, Ability_Efficacy efficacy, Ability_EffectSpan span, int[] param)
        {
            // When the condition is not met, the method returns false even in check-only mode.
            if (!m_IsAbilityCondition)
            {   // 条件を満たしていない場合は処理を行わない.
                return false;
            }

            // Builds a five-slot parameter array for the UnBlockable special effect. Slot 0 keeps
            // the search type, slot 1 is filled below from the trigger unit, and slots 2 to 4 take
            // param[1] to param[3], so param must hold at least four entries. Example: param {Bp,
            // 7, 8, 9} becomes {Bp, trigger unit BP, 7, 8, 9}.
            int[] param_ = new int[5];
            param_[0] = param[0];
            param_[1] = 0;	// 無効化する対象属性
            param_[2] = param[1];
            param_[3] = param[2];
            param_[4] = param[3];

            // The trigger unit is looked up by the trigger card handle on the using player's
            // field. If it is not there, the method returns false, in check-only mode too.
            ServerPlayerInfo target = BattleServer.Instance.BattleInfo.GetTurnPlayer(info.m_UsePlayer);
            ServerUnitInfo system = target.FieldInfo.GetUnit(info.m_TriggerInfo.CardHandle);
            if (null == system)
            {
                return false;
            }

            if (m_IsCheckOnly)
            {   // 条件のみ判定の場合は、ここで処理終了.
                return true;
            }

            // The effect type is recorded before slot 1 is resolved and before AddSpEffect runs.
            SetEffType(Ability_EffectType.UnBlocked, span);

            // Slot 1 takes the trigger unit's own value for the chosen search type. Example:
            // search type Cost with a cost-3 trigger unit puts 3 in slot 1.
            switch ((Ability_SearchType)param[0])
            {
                case Ability_SearchType.Element:   //属性
                    param_[1] = (int)system.CardInfo.BaseCardInfo.Element;
                    break;

                case Ability_SearchType.Category:  //大分類
                    param_[1] = (int)system.CardInfo.BaseCardInfo.Category;
                    break;

                case Ability_SearchType.Bp:    //BP
                    param_[1] = system.GetBp(true);
                    break;

                case Ability_SearchType.Race:  //属種
                    param_[1] = (int)system.CardInfo.BaseCardInfo.Race;
                    break;

                case Ability_SearchType.Lv:    //レベル
                    param_[1] = (int)system.Lv;
                    break;

                case Ability_SearchType.Cost:  //コスト
                    param_[1] = system.CardInfo.BaseCardInfo.Cost;
                    break;

                // These search types and any unknown value leave slot 1 at 0.
                case Ability_SearchType.Vanilla:   //スペル限定
                case Ability_SearchType.FieldEffectReceived:   //フィールド効果
                case Ability_SearchType.Blockable: //ブロック特性
                case Ability_SearchType.Handle: //カードハンドル
                case Ability_SearchType.CardId: //カードID
                case Ability_SearchType.Living: //生存状態
                case Ability_SearchType.SpLabelParameter:   //特殊効果ラベルパラメーター
                default:
                    break;
            }
            // The result of AddSpEffect becomes the method's result.
            return AddSpEffect(info,
                    ServerUnitLabelDefine.SpEffectLabel.UnBlockable,
                    efficacy, span, param_);
        }
        #endregion

        #region プレイヤーステータス変更.
        /// <summary> プレイヤーのLPを回復する処理.
        /// 小分類：常在、大分類：複数、判定：LPハッカイ
        /// </summary>
        /// <param name="ablInfo"></param>
        /// <param name="val"></param>
        /// <param name="efficacy"></param>
        /// <param name="span"></param>
        /// <returns></returns>
        private bool AddLife(AblInfo ablInfo, int val, Ability_Efficacy efficacy, Ability_EffectSpan span, Ability_Timing timing)
        {
            // 小分類：常在、大分類：複数、判定：LPハッカイ
            if (m_IsCheckOnly)
            {
                // In check-only mode the answer is whether at least one target player is set.
                if (null != m_tarPlayer1
                    || null != m_tarPlayer2)
                {
                    return true;
                }
                return false;
            }

            // Each target player is healed by calling Damage with the negated amount; for example,
            // val 300 passes -300. A player whose Lp is already 0 or below is skipped and gets no
            // healing.
            if ((null != m_tarPlayer1) && (m_tarPlayer1.Lp > 0))
            {
                m_tarPlayer1.Damage(-val);
            }

            if ((null != m_tarPlayer2) && (m_tarPlayer2.Lp > 0))
            {
                m_tarPlayer2.Damage(-val);
            }

            // The end-of-game test runs only when both m_SelfPlayer and m_OppoPlayer are set. It
            // checks for Lp exactly 0 on either side.
            if (null != m_SelfPlayer &&
                null != m_OppoPlayer)
            {
                // 両を回復することにより、ゲーム終了条件が満たされている場合
                // 以降、スペルをはじめあらゆる処理を実行しない.
                if (0 == m_SelfPlayer.Lp ||
                    0 == m_OppoPlayer.Lp)
                {
                    ClearTacticsFaseEnd();
                }
            }

            // Outside check-only mode the method returns true even when neither target player is
            // set.
            return true;
        }

        /// <summary> プレイヤーのCPを回復する処理.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="efficacy"></param>
        /// <param name="span"></param>
        /// <returns></returns>
        private bool AddCp(int val, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            // In check-only mode the answer is whether at least one target player is set.
            if (m_IsCheckOnly)
            {
                if (null != m_tarPlayer1
                    || null != m_tarPlayer2)
                {
                    return true;
                }
                return false;
            }

            // Unlike AddLife, there is no Lp test, so CP goes to any non-null target player. True
            // is returned even when neither is set.
            if (null != m_tarPlayer1) m_tarPlayer1.HealCP(val);
            if (null != m_tarPlayer2) m_tarPlayer2.HealCP(val);
            return true;
        }
        #endregion
        #region ジョーカー操作.
        /// <summary> ジョーカー値変更処理
        /// </summary>
        /// <param name="ablInfo"></param>
        /// <param name="val"></param>
        /// <param name="efficacy"></param>
        /// <param name="span"></param>
        /// <returns></returns>
        private bool JokerDamage(AblInfo ablInfo, int val, int type, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            // 小分類：常在、大分類：複数
            if (m_IsCheckOnly)
            {
                // In check-only mode the answer is whether at least one target player is set.
                if (null != m_tarPlayer1
                    || null != m_tarPlayer2)
                {
                    return true;
                }
                return false;
            }

            if (null != m_tarPlayer1)
            {
                // Type 0 raises the joker gauge damage by a flat val; any other type passes val to
                // the percent variant.
                if (0 == type)
                {
                    m_tarPlayer1.JokerInfo.IncreaseJokerGaugeDamage(val);
                }
                else
                {
                    m_tarPlayer1.JokerInfo.IncreaseJokerGaugeDamagePercent(val);
                }
            }

            if (null != m_tarPlayer2)
            {
                if (0 == type)
                {
                    m_tarPlayer2.JokerInfo.IncreaseJokerGaugeDamage(val);
                }
                else
                {
                    m_tarPlayer2.JokerInfo.IncreaseJokerGaugeDamagePercent(val);
                }
            }
            // ジョーカー値変更時のアクションを追加する.
            AddAction(ablInfo.m_UsePlayer,
                ablInfo.m_UseCardHandle,
                Ability_ActionType.None);
            // The action is queued and true returned even when neither target player is set.
            // ablInfo must not be null, because its fields are read unconditionally.
            return true;
        }
        #endregion

        #region 変化値を伴う効果発動.
        /// <summary>強化・弱体処理（条件付き効果専用）
        /// </summary>
        /// <param name="ablInfo"></param>
        /// <param name="val"></param>
        /// <param name="baseFlag"></param>
        /// <param name="type"></param>
        /// <param name="efficacy"></param>
        /// <param name="span"></param>
        /// <returns></returns>
        private bool AddBP(AblInfo ablInfo, int val, int baseFlag, int type, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            // An empty target list returns false before the check-only test.
            if (0 == TarUnitList.Count)
            {
                return false;
            }
            // 小分類：常在、大分類：複数
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }

            // Expands the single amount into one entry per TarUnitList slot so the list overload
            // can read a value per unit. For example, three targets and val 500 give {500, 500,
            // 500}.
            List<int> list = new List<int>();
            for (int i = 0; i < TarUnitList.Count; ++i)
            {
                list.Add(val);
            }

            // The list overload repeats the empty and check-only tests, which both pass by this
            // point.
            return AddBP(ablInfo, list, baseFlag, type, efficacy, span);
        }

        /// <summary>
        /// Applies a per-unit BP change to every target, reading one bpList entry per non-null
        /// unit. Units whose change is refused as damage get a NotBp action. Units with a measured
        /// change get one Bp action that carries their actual deltas. The return value says whether
        /// anything took effect or was registered.
        /// </summary>
        private bool AddBP(AblInfo ablInfo, List<int> bpList, int baseFlag, int type, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            bool ret = false;

            if (0 == TarUnitList.Count)
            {
                return false;
            }
            // 小分類：常在、大分類：複数
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }
			// CheckNormalAction runs only on the applying path, after both early returns.
			CheckNormalAction();

            // unitList starts as a copy of all targets and loses each unit that drops out. What
            // remains becomes the unit list of the Bp action.
            List<ServerUnitInfo> unitList = new List<ServerUnitInfo>(TarUnitList);
            List<ServerUnitInfo> healCandidate = new List<ServerUnitInfo>();
            List<int> bpData = new List<int>();
            int index = 0;
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                if (null != unit)
                {
                    // preVal is read before any change so the real difference can be measured
                    // afterwards.
                    int preVal = unit.GetBp(false);

                    // index advances only for non-null units, so bpList is read in the order of
                    // the non-null targets. The entry is negated: an entry of -1000 gives val
                    // 1000.
                    int val = -bpList[index++];

                    // baseFlag 0 changes BP through DecBp or DecBpDamage. Any other value changes
                    // base BP through DownBaseBp and skips the damage check.
                    if (0 == baseFlag)
                    {
                        if (0 < val)
                        {
							// With type 0, a positive val is checked as damage. If CheckBpDamage
							// refuses it, the unit moves from the Bp action to healCandidate, is
							// listed once, and nothing is applied to it.
							if ( 0 == type)	// Damage
							{
								if ( ! unit.CheckBpDamage(val, ablInfo.m_UsePlayer) ) {
									unitList.Remove(unit);
									if (!healCandidate.Contains(unit))
									{
										healCandidate.Add(unit);
									}
									continue;
								}
							}
                        }

                        // With FieldEfficacy 0, the change is registered against the trigger card
                        // handle with the condition argument forced to true. A zero result drops
                        // the unit from the Bp action.
                        if (0 == m_Ability.FieldEfficacy)
                        {
                            if (Ability_EffectSpan.DamageRefreshTiming == span)
                            {   // ダメージ更新に伴い、一時的な影響力を親に加算.
                                unit.DecBp(val);
                            }
                            else
                            {
                                if (0 == unit.DecBpDamage(ablInfo.m_UsePlayer,
                                    ablInfo.m_TriggerInfo.CardHandle, val, m_Ability, efficacy, span, m_IsSecond, true))
                                {
                                    unitList.Remove(unit);
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            if (Ability_EffectSpan.DamageRefreshTiming == span)
                            {   // ダメージ更新に伴い、一時的な影響力を親に加算.
                                unit.DecBp(val);
                            }
                            else
                            {
                                // This branch registers against the using card handle and passes
                                // the real m_IsAbilityCondition.
                                UnitAbilityInfo.AddType type_ = unit.DecBpDamage(ablInfo.m_UsePlayer,
                                        ablInfo.m_UseCardHandle,
                                        val, m_Ability, efficacy, span, m_IsSecond, m_IsAbilityCondition);

                                // Any of these outcomes drops the unit from the Bp action; only a
                                // New entry with the condition met keeps it. ret still becomes
                                // true when something other than None was registered, so the
                                // method can return true with no Bp action queued.
                                if (UnitAbilityInfo.AddType.None == type_					// なし
                                    || UnitAbilityInfo.AddType.ChangeActive == type_		// 非アクティブ状態で変化値を登録
                                    || UnitAbilityInfo.AddType.ChangeValue == type_			// 変化値を加減算で登録した
                                    || (UnitAbilityInfo.AddType.New == type_ && !m_IsAbilityCondition)		// 発動しない新規効果を登録した
                                    )
                                {
                                    unitList.Remove(unit);
                                    if (UnitAbilityInfo.AddType.None != type_)
                                    {
                                        ret = true;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                    else
                    {
                        // 基礎ＢＰに下降を加算
                        unit.DownBaseBp(val);		// 基礎攻撃力の変化値
                    }
                    // The reported change is the measured difference, not the requested one.
                    // Example: preVal 3000 and BP 2200 afterwards give val 800 and a bpData entry
                    // of -800.
                    int afterVal = unit.GetBp(false);
                    val = preVal - afterVal;
                    // A measured change of zero drops the unit only for field efficacies;
                    // otherwise a zero entry is still reported.
                    if (0 == val && 0 != m_Ability.FieldEfficacy)
                    {
                        unitList.Remove(unit);
                    }
                    else
                    {
                        bpData.Add(-val);
                        // TarBpUnitList is not cleared here, and each affected unit is added to it
                        // at most once.
                        if (!TarBpUnitList.Contains(unit))
                        {
                            TarBpUnitList.Add(unit);
                        }
                    }
                }
            }

            // Refused units get their own NotBp action, with TarBpList emptied before it is
            // queued.
            if (healCandidate.Count > 0)
            {
                TarBpList.Clear();
                AddAction(ablInfo.m_UsePlayer,
                        ablInfo.m_UseCardHandle,
                        Ability_ActionType.NotBp,
                        healCandidate);
            }

            // TarBpList is cleared and refilled with bpData before the Bp action is queued.
            // AddPackBpList receives the same units and values, together with the ability id.
            if (unitList.Count > 0)
            {
                TarBpList.Clear();
                TarBpList.AddRange(bpData);
                AddAction(ablInfo.m_UsePlayer,
                        ablInfo.m_UseCardHandle,
                        Ability_ActionType.Bp,
                        unitList);

                AddPackBpList(m_Ability.Id, unitList, TarBpList);
                return true;
            }
            // At this point ret is true only when a field-efficacy registration happened without a
            // visible change.
            return ret;
        }

        /// <summary>変動率（条件付き効果専用）
        /// </summary>
        /// <param name="ablInfo"></param>
        /// <param name="val"></param>
        /// <param name="baseFlag"></param>
        /// <param name="type"></param>
        /// <param name="efficacy"></param>
        /// <param name="span"></param>
        /// <returns></returns>
        private bool MulBP(AblInfo ablInfo, float val, int baseFlag, int type, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            // Multiplies each target's BP by val. It follows the flow of AddBP, but derives each
            // unit's change from its current BP and skips units that have no BP left.
            bool ret = false;

            // 小分類：常在、大分類：複数
            if (0 == TarUnitList.Count)
            {
                return false;
            }
            // 小分類：常在、大分類：複数
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }
			CheckNormalAction();
			
            List<ServerUnitInfo> unitList = new List<ServerUnitInfo>(TarUnitList);
            List<ServerUnitInfo> healCandidate = new List<ServerUnitInfo>();
            List<int> bpData = new List<int>();
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                if (null != unit)
                {
                    // Units whose BP is 0 or below, or that are dead, are dropped before anything
                    // is computed.
                    if (0 >= unit.GetBp(true) || unit.IsDead)
                    {
                        unitList.Remove(unit);
                        continue;
                    }

                    int preVal = unit.GetBp(false);
                    int bp = preVal;

                    if (0 == baseFlag)
                    {
                        // For a multiplier below 1, bp becomes the (negative) change. For example,
                        // 4000 at 0.5 gives -2000.
                        if (1 > val)
                        {
                            bp = (int)((float)bp * val) - bp;
                            // Only a multiplier below 1 goes through the damage check, using the
                            // magnitude -bp. For example, 3000 at 0.8 gives (int)2400 - 3000 =
                            // -600, and 600 is checked.
                            if ( 0 == type)	// Damage
                            {
                                if ( ! unit.CheckBpDamage(-bp, ablInfo.m_UsePlayer) ) {
                                    unitList.Remove(unit);
                                    if (!healCandidate.Contains(unit))
                                    {
                                        healCandidate.Add(unit);
                                    }
                                    continue;
                                }
                            }
                        }
                        else if (1 < val)
                        {
                            // A multiplier above 1 gives a positive increase; for example, 3000 at
                            // 1.5 gives 4500 - 3000 = 1500. The int cast truncates the float
                            // product toward zero.
                            bp = (int)((float)bp * val) - bp;
                        }

                        if (0 == m_Ability.FieldEfficacy)
                        {
                            if (Ability_EffectSpan.DamageRefreshTiming == span)
                            {   // ダメージ更新に伴い、一時的な影響力を親に加算.
                                // bp is negated before DecBp and DecBpDamage, matching the negated
                                // amounts that AddBP passes to them.
                                unit.DecBp(-bp);
                            }
                            else
                            {
                                if (0 == unit.DecBpDamage(ablInfo.m_UsePlayer,
                                    ablInfo.m_TriggerInfo.CardHandle, -bp, m_Ability, efficacy, span, m_IsSecond, true))
                                {
                                    unitList.Remove(unit);
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            if (Ability_EffectSpan.DamageRefreshTiming == span)
                            {   // ダメージ更新に伴い、一時的な影響力を親に加算.
                                unit.DecBp(-bp);
                            }
                            else
                            {
                                UnitAbilityInfo.AddType type_ = unit.DecBpDamage(ablInfo.m_UsePlayer,
                                    ablInfo.m_UseCardHandle, -bp, m_Ability, efficacy, span, m_IsSecond, m_IsAbilityCondition);

                                if (UnitAbilityInfo.AddType.None == type_					// なし
                                    || UnitAbilityInfo.AddType.ChangeActive == type_		// 非アクティブ状態で変化値を登録
                                    || UnitAbilityInfo.AddType.ChangeValue == type_			// 変化値を加減算で登録した
                                    || (UnitAbilityInfo.AddType.New == type_ && !m_IsAbilityCondition)		// 発動しない新規効果を登録した
                                    )
                                {
                                    unitList.Remove(unit);
                                    if (UnitAbilityInfo.AddType.None != type_)
                                    {
                                        ret = true;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With baseFlag set, the amount is the truncated product of BpMax plus
                        // BpMaxChangeValue and val, passed directly to DownBaseBp. For example,
                        // 2000 + 500 at 0.4 gives 1000.
                        bp = (int)((float)(unit.BpMax + unit.BpMaxChangeValue) * val);
                        unit.DownBaseBp(bp);		// 基礎攻撃力の変化値
                    }
                    // bp is now after minus before, the opposite sign from AddBP's val, so it goes
                    // into bpData unchanged.
                    bp = unit.GetBp(false) - preVal;

                    // A measured change of zero drops the unit only for field efficacies.
                    if (0 == bp && 0 != m_Ability.FieldEfficacy)
                    {
                        unitList.Remove(unit);
                    }
                    else
                    {
                        bpData.Add(bp);
                        if (!TarBpUnitList.Contains(unit))
                        {
                            TarBpUnitList.Add(unit);
                        }
                    }
                }
            }

            if (healCandidate.Count > 0)
            {
                TarBpList.Clear();
                AddAction(ablInfo.m_UsePlayer,
                        ablInfo.m_UseCardHandle,
                        Ability_ActionType.NotBp,
                        healCandidate);
            }

            if (unitList.Count > 0)
            {
                TarBpList.Clear();
                TarBpList.AddRange(bpData);
                AddAction(ablInfo.m_UsePlayer,
                        ablInfo.m_UseCardHandle,
                        Ability_ActionType.Bp,
                        unitList);

                AddPackBpList(m_Ability.Id, unitList, TarBpList);
                return true;
            }
            return ret;
        }
        #endregion
        #region 返却系効果.
        /// <summary>
        /// Sets each target's activation to active. Units guarded by ActiveGuard against the using
        /// player are skipped, and so are units already in that state. Guarded units are reported
        /// in an ActiveGuard action and changed units in one StateUp or StateDown action. True is
        /// returned only if at least one unit changed.
        /// </summary>
        private bool Activate(AblInfo ablInfo, bool active, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            // An empty target list returns false before the check-only test.
            if (0 == TarUnitList.Count)
            {
                return false;
            }
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }

            List<ServerUnitInfo> unitList = new List<ServerUnitInfo>(TarUnitList);
            List<ServerUnitInfo> listUnit = new List<ServerUnitInfo>();

            foreach (ServerUnitInfo unit in TarUnitList)
            {
                bool bFlg = false;
                if (null != unit)
                {
                    // A unit with no ActiveGuard effect is affected. A unit with such effects is
                    // affected as soon as one of them is null or does not guard against the using
                    // player, so it is protected only when every one of them guards.
                    List<ServerBaseUnitSpEffect> listSp = unit.FindSpEffects(ServerUnitLabelDefine.SpEffectLabel.ActiveGuard);
                    if (0 == listSp.Count)
                    {
                        bFlg = true;
                    }
                    else
                    {
                        foreach (ServerBaseUnitSpEffect sp in listSp)
                        {
                            ServerUnitSpEffectActiveGuard spAg = (ServerUnitSpEffectActiveGuard)sp;
                            if ((null == spAg) || 
                                !spAg.IsActiveGuard(BattleServer.Instance.BattleInfo.GetTurnPlayer(ablInfo.m_UsePlayer)))
                            {
                                bFlg = true;
                                break;
                            }
                        }
                    }
                }

                if (bFlg)
                {
                    // A unit already in the requested state is dropped from the action, so only
                    // real changes are reported.
                    if (unit.Activate != active)
                    {
                        unit.SetActivate(active);
                        unit.StateUpdate();
                    }
                    else
                    {
                        unitList.Remove(unit);
                    }
                }
                else
                {
                    // A guarded unit leaves the state action and is listed once for the
                    // ActiveGuard action.
                    unitList.Remove(unit);
                    if (!listUnit.Contains(unit))
                    {
                        listUnit.Add(unit);
                    }
                }
            }

            if (listUnit.Count > 0)
            {
                // TarBpList is cleared before each action queued here.
                TarBpList.Clear();
                AddAction(ablInfo.m_UsePlayer,
                    ablInfo.m_UseCardHandle,
                    Ability_ActionType.ActiveGuard,
                    listUnit);
            }

            if (unitList.Count > 0)
            {
                TarBpList.Clear();
                if (active)
                {
                    AddAction(ablInfo.m_UsePlayer,
                        ablInfo.m_UseCardHandle,
                        Ability_ActionType.StateUp,
                        unitList);
                }
                else
                {
                    AddAction(ablInfo.m_UsePlayer,
                        ablInfo.m_UseCardHandle,
                        Ability_ActionType.StateDown,
                        unitList);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the activation of every non-null target to active, with no guard check and no test
        /// of the current state. It queues one StateUp or StateDown action without a unit list and
        /// returns true whenever the target list is not empty.
        /// </summary>
        private bool Attack(AblInfo ablInfo, bool active, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            if (0 == TarUnitList.Count)
            {
                return false;
            }
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                if (null != unit)
                {
                    unit.SetActivate(active);
                    unit.StateUpdate();
                }
            }

            if (active)
            {
                AddAction(ablInfo.m_UsePlayer,
                    ablInfo.m_UseCardHandle,
                    Ability_ActionType.StateUp);
            }
            else
            {
                AddAction(ablInfo.m_UsePlayer,
                    ablInfo.m_UseCardHandle,
                    Ability_ActionType.StateDown);
            }
            return true;
        }

        /// <summary>
        /// Has the same body as Attack: activation is set on every non-null target without guard or
        /// state checks, one StateUp or StateDown action is queued without a unit list, and true is
        /// returned for any non-empty target list.
        /// </summary>
        private bool Block(AblInfo ablInfo, bool active, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            if (0 == TarUnitList.Count)
            {
                return false;
            }
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                if (null != unit)
                {
                    unit.SetActivate(active);
                    unit.StateUpdate();
                }
            }

            if (active)
            {
                AddAction(ablInfo.m_UsePlayer,
                    ablInfo.m_UseCardHandle,
                    Ability_ActionType.StateUp);
            }
            else
            {
                AddAction(ablInfo.m_UsePlayer,
                    ablInfo.m_UseCardHandle,
                    Ability_ActionType.StateDown);
            }
            return true;
        }

        /// <summary>
        /// Selects the targets whose level is within a limit and creates level actions for them,
        /// followed by a StateUp or StateDown action. Returns false when no target qualifies.
        /// </summary>
        private bool LvUp(AblInfo ablInfo, int lv, bool isUp, Ability_Efficacy efficacy, Ability_EffectSpan span)
        {
            if (0 == TarUnitList.Count)
            {
                return false;
            }
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }

            List<ServerUnitInfo> list = new List<ServerUnitInfo>();
            // The level limit is 2 when raising and 3 when lowering. For example, a level-3 unit
            // is selected only for lowering, and a level-1 unit for both.
            int condition = 2;
            if (!isUp)
            {
                condition = 3;
            }
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                if ((null != unit) && ((int)unit.Lv <= condition))
                {
                    list.Add(unit);
                }
            }

            if (list.Count > 0)
            {
                // LvUpActionCreate receives the selected units, the amount and the direction
                // before the state action is queued.
                LvUpActionCreate(list, lv, isUp);
                if (isUp)
                {
                    AddAction(ablInfo.m_UsePlayer,
                        ablInfo.m_UseCardHandle,
                        Ability_ActionType.StateUp, list);
                }
                else
                {
                    AddAction(ablInfo.m_UsePlayer,
                        ablInfo.m_UseCardHandle,
                        Ability_ActionType.StateDown, list);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks targets dead and registers a Remove ability from the using card on them, after
        /// splitting off units guarded by DestroyGuard. Newly handled units are reported in one
        /// HitCommon action.
        /// </summary>
        private bool UnitDestroy(AblInfo ablInfo, Ability_Efficacy efficacy, Ability_EffectSpan span, int paramX)
        {
            // There is no empty-list test first: check-only returns false for no targets, and the
            // applying path then ends with false.
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }

            List<ServerUnitInfo> guardList = new List<ServerUnitInfo>();
            List<ServerUnitInfo> list = new List<ServerUnitInfo>();
            // A unit counts as guarded when any of its DestroyGuard effects guards against the
            // using player; it is listed once.
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                List<ServerBaseUnitSpEffect> spList = unit.FindSpEffects(ServerUnitLabelDefine.SpEffectLabel.DestroyGuard);
                foreach (ServerBaseUnitSpEffect sp in spList)
                {
                    ServerUnitSpEffectDestroyGuard spDg = (ServerUnitSpEffectDestroyGuard)sp;
                    if ( spDg.IsDestroyGuard(BattleServer.Instance.BattleInfo.GetTurnPlayer(ablInfo.m_UsePlayer)) &&
                        !guardList.Contains(unit))
                    {
                        guardList.Add(unit);
                        break;
                    }
                }
            }
            if (0 < guardList.Count)
            {
                // ガードしたユニットを含めてアクションを作成する.
                AddAction(ablInfo.m_UsePlayer, ablInfo.m_UseCardHandle, Ability_ActionType.DestroyGuard, guardList);
                // Guarded units are removed from the shared TarUnitList itself after their
                // DestroyGuard action is queued, so the loop below and any later reader of
                // TarUnitList no longer see them.
                foreach (ServerUnitInfo unit in guardList)
                {
                    TarUnitList.Remove(unit);
                }
            }

            foreach (ServerUnitInfo unit in TarUnitList)
            {
                // paramX 1 first clears the break, bounce and status-fixed flags, so destruction
                // takes precedence over an earlier break or bounce mark. Otherwise a unit already
                // marked for break or bounce is skipped.
                if (1 == paramX)
                {   // 破壊

                    unit.SetIsBreak(false);
                    unit.SetIsBounce(false);
                    unit.SetIsStatusFixed(false);
                }
                if (!unit.IsBreak && !unit.IsBounce)
                {
                    // SetIsDead runs before the duplicate check, so a unit is marked dead even
                    // when it is not reported again.
                    unit.SetIsDead(true);

                    // ただし、同一カードが、すでに追加ずみならその旨を記録すること
                    bool condition_ = true;
                    // If the unit already holds a Remove ability from the same card handle, no
                    // second one is added. The unit is then left out of both TarBpUnitList and the
                    // HitCommon action.
                    List<UnitAbilityInfo.UnitAbility> ablListRemove =
						unit.GetUnitAbility(UnitAbilityInfo.UnitParamType.Remove);
                    foreach (UnitAbilityInfo.UnitAbility abl in ablListRemove)
                    {
                        if (abl.CardHandle == ablInfo.m_UseCardHandle)
                        {
                            condition_ = false;
                            break;
                        }
                    }
                    if (condition_)
                    {
                        unit.AddAbilityRemove(ablInfo.m_UsePlayer, ablInfo.m_UseCardHandle, m_Ability, efficacy, span, m_IsSecond, m_IsAbilityCondition);
                        if (!TarBpUnitList.Contains(unit))
                        {
                            TarBpUnitList.Add(unit);
                        }
                        list.Add(unit);
                    }
                }
            }
            if (0 < list.Count)
            {
                // True is returned only when at least one unit was newly handled.
                AddAction(ablInfo.m_UsePlayer, ablInfo.m_UseCardHandle, Ability_ActionType.HitCommon, list);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the break flag on targets and registers a Remove ability on them, after splitting
        /// off units guarded by ExcludeGuard.
        /// </summary>
        private bool UnitBreak(AblInfo ablInfo, Ability_Efficacy efficacy, Ability_EffectSpan span, int paramX)
        {
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }

            List<ServerUnitInfo> guardList = new List<ServerUnitInfo>();
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                // A unit counts as guarded when any of its ExcludeGuard effects guards against the
                // using player. Guarded units are later removed from TarUnitList itself.
                List<ServerBaseUnitSpEffect> spList = unit.FindSpEffects(ServerUnitLabelDefine.SpEffectLabel.ExcludeGuard);
                foreach (ServerBaseUnitSpEffect sp in spList)
                {
                    ServerUnitSpEffectExcludeGuard spEg = (ServerUnitSpEffectExcludeGuard)sp;
                    if (spEg.IsExcludeGuard(BattleServer.Instance.BattleInfo.GetTurnPlayer(ablInfo.m_UsePlayer)) &&
                        !guardList.Contains(unit))
                    {
                        guardList.Add(unit);
                        break;
                    }
                }
            }
            if (0 < guardList.Count)
            {
                // ガードしたユニットを含めてアクションを作成する.
                AddAction(ablInfo.m_UsePlayer, ablInfo.m_UseCardHandle, Ability_ActionType.ExcludeGuard, guardList);
                foreach (ServerUnitInfo unit in guardList)
                {
                    TarUnitList.Remove(unit);
                }
            }
			
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                // paramX 1 clears the dead, bounce and status-fixed flags so that break wins.
                // Otherwise units already dead or bounced are skipped.
                if (1 == paramX)
                {   // 破壊

                    unit.SetIsDead(false);
                    unit.SetIsBounce(false);
                    unit.SetIsStatusFixed(false);
                }
                if (!unit.IsDead && !unit.IsBounce)
                {
                    // Unlike UnitDestroy, there is no duplicate check on Remove abilities, and no
                    // action is queued for the broken units.
                    unit.SetIsBreak(true);
                    unit.AddAbilityRemove(ablInfo.m_UsePlayer, ablInfo.m_UseCardHandle, m_Ability, efficacy, span, m_IsSecond, m_IsAbilityCondition);
                    if (!TarBpUnitList.Contains(unit))
                    {
                        TarBpUnitList.Add(unit);
                    }
                }
            }
            // TarBpUnitList is not cleared here, so the result and the mission count include any
            // units it already held. Example: two units already held plus one broken now report 3.
            if (0 < TarBpUnitList.Count)
            {
                // The mission counter is updated only when the ability's own side is MyPlayer and
                // it is not a joker ability.
                if ((m_SelfPlayer.Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn) && 
                    !m_JokerAbility)
                {
                    BattleServer.Instance.Mission.UnitExclusion(TarBpUnitList.Count);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the bounce flag on targets and registers a Remove ability on them, after splitting
        /// off units guarded by BounceGuard. The field indices of bounced units are appended to
        /// TarBpList.
        /// </summary>
        private bool UnitBounce(AblInfo ablInfo, ServerPlayerInfo selfPlayer, ServerPlayerInfo oppoPlayer, Ability_Efficacy efficacy, Ability_EffectSpan span, int paramX)
        {
            bool ret = false;

			// An empty target list returns false before the check-only test.
			if (0 == TarUnitList.Count)
            {
                return ret;
            }

            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0) return true;
                return false;
            }

            List<int> listAtk = new List<int>();
            List<int> listDef = new List<int>();
            List<ServerUnitInfo> guardList = new List<ServerUnitInfo>();
            foreach (ServerUnitInfo unit in TarUnitList)
            {
                List<ServerBaseUnitSpEffect> spList = unit.FindSpEffects(ServerUnitLabelDefine.SpEffectLabel.BounceGuard);
                foreach (ServerBaseUnitSpEffect sp in spList)
                {
                    ServerUnitSpEffectBounceGuard spBg = (ServerUnitSpEffectBounceGuard)sp;
                    if (spBg.IsBounceGuard(BattleServer.Instance.BattleInfo.GetTurnPlayer(ablInfo.m_UsePlayer)) &&
                        !guardList.Contains(unit))
                    {
                        guardList.Add(unit);
                        break;
                    }
                }
            }
            if (0 < guardList.Count)
            {
                // ガードしたユニットを含めてアクションを作成する.
                AddAction(ablInfo.m_UsePlayer, ablInfo.m_UseCardHandle, Ability_ActionType.BounceGuard, guardList);
                foreach (ServerUnitInfo unit in guardList)
                {
                    TarUnitList.Remove(unit);
                }
            }

            foreach (ServerUnitInfo unit in TarUnitList)
            {
                if (1 == paramX)
                {   // 強制バウンス
                    // paramX 1 also sets BlockCemetary and clears the dead, break and status-fixed
                    // flags so that bounce wins. Otherwise dead or broken units are skipped.
                    unit.BlockCemetary = true;
                    unit.SetIsDead(false);
                    unit.SetIsBreak(false);
                    unit.SetIsStatusFixed(false);
                }
                if ( ! unit.IsDead && ! unit.IsBreak )
                {
                    unit.SetIsBounce(true);
                    unit.AddAbilityRemove(ablInfo.m_UsePlayer, ablInfo.m_UseCardHandle, m_Ability, efficacy, span, m_IsSecond, m_IsAbilityCondition);
                    // Units are split by owner: those whose Turn matches selfPlayer go to listAtk,
                    // all others go to listDef.
                    if (unit.Turn == selfPlayer.Turn)
                    {
                        listAtk.Add((int)unit.Index);
                    }
                    else
                    {
                        listDef.Add((int)unit.Index);
                    }
                }
            }
            if ((listAtk.Count > 0) || (listDef.Count > 0))
            {
                // ユニットバウンスを行おうとした場合、
                // 効果の対象となったユニットのBPエフェクトを上書き発動させない特殊効果がついていた場合、
                // Execute->UnitBounceは実行されますが、
                // Update->UpdateParamは呼ばれない為(対象は0になる)データに反映されているのにUIが更新されません..
                // アビリティの効果だとしても、見た目はバウンスしていないように見えるので更新を促したいと思います。
                ret = true;
                if (listAtk.Count > 0)
                {
                    // TarBpList is appended to rather than cleared, and it receives unit indices
                    // rather than BP values, own side first. For example, own units at 0 and 2 and
                    // an opposing unit at 1 append {0, 2, 1}.
                    TarBpList.AddRange(listAtk);
                }
                if (listDef.Count > 0)
                {
                    TarBpList.AddRange(listDef);
                }
            }
            // No action is queued here for the bounced units themselves.
            return ret;
        }

        /// <summary>
        /// Asks the player to draw num cards, filtered by category unless it is Dummy, and returns
        /// the drawn cards. When player is null or in check-only mode, an empty list is returned
        /// and no action is queued.
        /// </summary>
        private List<ServerCardInfo> GetDrawCardList(AblInfo ablInfo, ServerPlayerInfo player, CardCategory cate, int num)
        {
            List<ServerCardInfo> retList = new List<ServerCardInfo>();
            if (null == player)
            {
                return retList;
            }

            if (m_IsCheckOnly)
                return retList;

            // The action is queued before drawing. Dummy means draw without any
            // category filter.
            AddAction(player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None);
            if (CardCategory.Dummy == cate)
            {
                retList = player.DrawCard(num);
            }
            else
            {
                retList = player.DrawCardByCategory(cate, num);
            }
            return retList;
        }

        /// <summary>
        /// An empty category array returns an empty list before anything else. There is no Dummy
        /// shortcut, so the whole array goes to DrawCardByCategory.
        /// </summary>
        private List<ServerCardInfo> GetDrawCardList(AblInfo ablInfo, ServerPlayerInfo player, CardCategory[] cate, int num)
        {
            List<ServerCardInfo> retList = new List<ServerCardInfo>();
            if (null == player)
            {
                return retList;
            }
            if (0 >= cate.Length)
            {
                return retList;
            }

            if (m_IsCheckOnly)
                return retList;

            AddAction(player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None);
            retList = player.DrawCardByCategory(cate, num);
            return retList;
        }

        /// <summary>
        /// Same flow as the category overload, filtering by card color.
        /// </summary>
        private List<ServerCardInfo> GetDrawCardList(AblInfo ablInfo, ServerPlayerInfo player, Alralin.Modules.StaticData.Types.CardColor elem, int num)
        {
            List<ServerCardInfo> retList = new List<ServerCardInfo>();
            if (player == null)
            {
                return retList;
            }

            if (m_IsCheckOnly)
                return retList;

            AddAction(player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None);
            // Dummy means draw without any element filter.
            if (Alralin.Modules.StaticData.Types.CardColor.Dummy == elem)
            {
                retList = player.DrawCard(num);
            }
            else
            {
                retList = player.DrawCardByElement(elem, num);
            }
            return retList;
        }

        /// <summary>
        /// Same flow as the category overload, filtering by race.
        /// </summary>
        private List<ServerCardInfo> GetDrawCardList(AblInfo ablInfo, ServerPlayerInfo player, CardRace race, int num)
        {
            List<ServerCardInfo> retList = new List<ServerCardInfo>();
            if (player == null)
            {
                return retList;
            }

            if (m_IsCheckOnly)
                return retList;

            AddAction(player.Turn, ablInfo.m_UseCardHandle, Ability_ActionType.None);
            // Dummy means draw without any race filter.
            if (CardRace.Dummy == race)
            {
                retList = player.DrawCard(num);
            }
            else
            {
                retList = player.DrawCardByRace(race, num);
            }
            return retList;
        }
        #endregion
        #endregion
    }
}
