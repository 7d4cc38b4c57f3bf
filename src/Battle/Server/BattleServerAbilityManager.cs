/*
 * Holds the working state for resolving one card ability on the battle server, and decides whether
 * an ability applies at a given moment. CheckActivateTiming matches an ability's declared timing
 * against the current timing. IsTargetPlayer and GetFieldTriggerUnit filter by whether the
 * triggering player is the ability's user, using a small integer player code.
 * CheckJokerActivateCondition runs each of a card's abilities through activation-condition,
 * additional-condition and target-listing checks, stopping at the first that passes. The check
 * stores the player pair in m_SelfPlayer and m_OppoPlayer and switches m_IsAbilityLog off around
 * each ability, so those fields keep the last checked pair after it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using Battle.Server;

namespace Battle.Server
{
    namespace Ability
    {
        public partial class BattleServerAbilityManager
        {
            /// <summary>
            /// Created together with the manager, so each manager instance has its own effect
            /// manager from construction.
            /// </summary>
            FieldAbilityEffectManager m_FieldAbilityEffectManager = new FieldAbilityEffectManager();

            /// <summary>
            /// タスク
            /// </summary>
            ServerTaskBase m_CurrentTask = null;

            /// <summary>
            /// カードインフォメーション
            /// </summary>
            ServerCardInfo m_CardInfo;

            /// <summary>
            /// 自分プレイヤー
            /// </summary>
            ServerPlayerInfo m_SelfPlayer;

            /// <summary>
            /// 敵プレイヤー
            /// </summary>
            ServerPlayerInfo m_OppoPlayer;

            /// <summary>
            /// アビリティー
            /// </summary>
            AbilityInfo m_Ability;

            AbilityInfo m_OldAbility;

            Ability_Efficacy m_EfficacyType;

            /// <summary>
            /// 後攻かどうか
            /// </summary>
            bool m_IsSecond;

            /// <summary>
            /// 能力の自己強化かどうか
            /// </summary>
            bool m_IsSelfEnhance;

            /// <summary>
            /// ターゲットのカード
            /// </summary>
            public ServerCardInfo m_TargetCard = null;

            /// <summary>
            /// 選択番号
            /// </summary>
            public int m_SelectNum;

            /// <summary>
            /// 選び取る枚数（試験運用）
            /// </summary>
            public int m_SelectMax;

            public int m_RandomSelectNum;

            /// <summary>
            /// 退避所から能力が発動するかどうか
            /// </summary>
            bool m_FromCemetary;

            /// <summary>
            /// ジョーカー配布時の能力かどうか
            /// </summary>
            bool m_JokerAbility;

            /// <summary>
            /// ターゲットプレイヤー(発効時に変化する対象)
            /// </summary>
            ServerPlayerInfo m_tarPlayer1;

            /// <summary>
            /// ターゲットプレイヤー(発効時に変化する対象)
            /// </summary>
            ServerPlayerInfo m_tarPlayer2;

            /// <summary>
            /// アタックしたプレイヤー情報
            /// </summary>
            ServerPlayerInfo m_AttackPlayerInfo;

            /// <summary>
            /// アタックしたユニット情報
            /// </summary>
            ServerUnitInfo m_AttackUnitInfo;

            bool m_IsCheckOnly;

            bool m_InterceptCancelAtk;
            bool m_InterceptCancelDef;

            /// <summary>
            /// These target lists start empty rather than null, so code can add to them or
            /// enumerate them without first creating them.
            /// </summary>
            List<ServerUnitInfo> m_tarUnitList = new List<ServerUnitInfo>();
            List<int> m_tarBpList = new List<int>();
            List<ServerUnitInfo> m_tarBpUnitList = new List<ServerUnitInfo>();
            List<ServerCardInfo> m_tarCardList = new List<ServerCardInfo>();

            /// <summary>
            /// Starts true; the flags here default to on, not to the bool default of false.
            /// </summary>
            bool m_IsAction = true;

            bool m_IsAbilityCondition = true;

            /// <summary>
            /// Starts true; CheckJokerActivateCondition sets it false only while it checks one
            /// ability and sets it back to true before moving on or returning.
            /// </summary>
            bool m_IsAbilityLog = true;

            bool m_IsAtkSide;

            bool m_CancelTactics;

            /// <summary>
            /// Starts at -1 rather than 0.
            /// </summary>
            int m_CardId = -1;

            List<Ability_Timing> m_CancelTacticsPhase = new List<Ability_Timing>();

            Ability_Timing m_ActiveTiming;

            CardHandle m_TriggerHandle;

            int m_EffectTimingCount;

            ServerPlayerInfo m_BackTarPlayer1;

            ServerPlayerInfo m_BackTarPlayer2;

            //試験スタック
            Dictionary<Ability_Timing, int> m_1stPlayerActionCount = new Dictionary<Ability_Timing, int>();
            /// <summary>
            /// Counts per timing for the second player, paired with the first player's dictionary
            /// above; both start empty, so a timing with no entry has no key yet.
            /// </summary>
            Dictionary<Ability_Timing, int> m_2ndPlayerActionCount = new Dictionary<Ability_Timing, int>();
            List<ActiveTimingAbility> m_ActiveTimingAbility = new List<ActiveTimingAbility>();


            UnitAbilityInfo m_ActionFieldAbility = new UnitAbilityInfo();

            List<ServerUnitInfo> m_AbilityDeadTaskUnits = new List<ServerUnitInfo>();

            List<Ability_EffectType> mTmpEffectType = new List<Ability_EffectType>();

            List<ExecAbilityEffect> mExecAbilityList = new List<ExecAbilityEffect>();

            List<ExecAbilityEffect> mExecAbilityPopList = new List<ExecAbilityEffect>();

            bool m_IsNormalAction = true;

            List<BpActionPackData> m_PackBpList = new List<BpActionPackData>();

            List<SpEffectActionPackData> m_PackSpEfectList = new List<SpEffectActionPackData>();

            List<ServerUnitInfo> m_AbilityDeathList = new List<ServerUnitInfo>();

            #region 能力処理検索
            /// <summary>
            /// アビリティー発動タイミングチェック
            /// </summary>
            /// <param name="player">アビリティーを持つプレイヤー</param>
            /// <param name="ability">アビリティー</param>
            /// <param name="timing">現在のタイミング</param>
            bool CheckActivateTiming(ServerPlayerInfo player, AbilityInfo ability, Ability_Timing timing)
            {
                // For most declared timings the ability matches only the identical current timing;
                // Dummy, MonsterAppear and MonsterDeath are the cases that match more broadly.
                switch (ability.ActivateTiming)
                {
                    // Dummy matches every current timing except AbilityAfter, TurnEnd and
                    // AttackDecide; for example Dummy with Summon returns true, but Dummy with
                    // TurnEnd returns false.
                    case Ability_Timing.Dummy:
                        if (timing == Ability_Timing.AbilityAfter)
                        {
                            return false;
                        }
                        else if (timing == Ability_Timing.TurnEnd)
                        {
                            return false;
                        }
                        else if (timing == Ability_Timing.AttackDecide)
                        {
                            return false;
                        }
                        return true;
                    case Ability_Timing.TurnStart:
                        if (timing == Ability_Timing.TurnStart)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.DrawPhase:
                        if (timing == Ability_Timing.DrawPhase)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.Summon:
                        if (timing == Ability_Timing.Summon)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.Evolution:
                        if (timing == Ability_Timing.Evolution)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.CommandAbility:
                        if (timing == Ability_Timing.CommandAbility)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.AbilityDeath:
                        if (timing == Ability_Timing.AbilityDeath)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.AttackDecide:
                        if (timing == Ability_Timing.AttackDecide)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.PreDuel:
                        if (timing == Ability_Timing.PreDuel)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.BattleDeath:
                        if (timing == Ability_Timing.BattleDeath)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.LevelUp:
                        if (timing == Ability_Timing.LevelUp)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.OverClock:
                        if (timing == Ability_Timing.OverClock)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.PostDuel:
                        if (timing == Ability_Timing.PostDuel)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.TurnEnd:
                        if (timing == Ability_Timing.TurnEnd)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.AbilityBefore:
                        if (timing == Ability_Timing.AbilityBefore)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.AbilityAfter:
                        if (timing == Ability_Timing.AbilityAfter)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.Delete:
                        if (timing == Ability_Timing.Delete)
                        {
                            return true;
                        }
                        break;
                    // MonsterAppear covers both ways a monster arrives here, so Summon and
                    // Evolution each return true; AbilitySummon is not included and returns false.
                    case Ability_Timing.MonsterAppear:
                        if (timing == Ability_Timing.Summon)
                        {
                            return true;
                        }
                        else if (timing == Ability_Timing.Evolution)
                        {
                            return true;
                        }
                        break;
                    // MonsterDeath matches a death from either an ability or a battle, so one
                    // declared timing covers both AbilityDeath and BattleDeath.
                    case Ability_Timing.MonsterDeath:
                        if (timing == Ability_Timing.AbilityDeath || timing == Ability_Timing.BattleDeath)
                        {
                            return true;
                        }
                        break;
                    case Ability_Timing.AbilitySummon:
                        if (timing == Ability_Timing.AbilitySummon)
                        {
                            return true;
                        }
                        break;
                }

                // Reached through break when the timings differ, and for any declared timing that
                // has no case in the switch, so unknown timings never activate.
                return false;
            }

            /// <summary>
            /// プレイヤー対象チェック
            /// </summary>
            bool IsTargetPlayer(int player, CheckInfo info)
            {
                // Code 0 passes only when the trigger came from the user's own side, code 1 only
                // when it came from the other side, and code 2 or any other value always passes;
                // for example, with TriggerPlayer 1 and UserPlayerTurn 2, code 0 gives false and
                // code 1 gives true.
                switch (player)
                {
                    case 0:
                        if (info.TriggerPlayer != info.UserPlayerTurn)
                        {
                            return false;
                        }
                        break;
                    case 1:
                        if (info.TriggerPlayer == info.UserPlayerTurn)
                        {
                            return false;
                        }
                        break;
                    case 2:
                        break;
                }
                return true;
            }

            /// <summary>
            /// 条件発動のトリガーのユニット取得する（フィールドにいるか見る）
            /// </summary>
            ServerUnitInfo GetFieldTriggerUnit(int playerId, CardHandle trgHandle, CheckInfo info)
            {
                // Uses the same side codes as IsTargetPlayer, plus code 3; a code whose side test
                // fails falls through to return null.
                if (playerId == 0)
                {//自分
                    // The user's field is searched only when the user is also the trigger player.
                    if (info.TriggerPlayer == info.UserPlayerTurn)
                    {
                        ServerPlayerInfo player = BattleServer.Instance.BattleInfo.GetTurnPlayer(info.UserPlayerTurn);
                        var unit = player.FieldInfo.GetUnit(trgHandle);
                        if (unit == null)
                        {
                            // When the unit is no longer on the field, the lookup falls back to
                            // GetAbilityDeathUnit for the same player, so a unit killed by an
                            // ability can still be returned as the trigger.
                            unit = GetAbilityDeathUnit(player.Turn, trgHandle);
                        }
                        return unit;
                    }
                }
                else if (playerId == 1)
                {//相手
                    if (info.TriggerPlayer != info.UserPlayerTurn)
                    {
                        // This branch runs only when the trigger player is not the user, so the
                        // user's rival is the triggering side whose field is searched.
                        ServerPlayerInfo player = BattleServer.Instance.BattleInfo.GetRivalTurnPlayer(info.UserPlayerTurn);
                        var unit = player.FieldInfo.GetUnit(trgHandle);
                        if (unit == null)
                        {
                            unit = GetAbilityDeathUnit(player.Turn, trgHandle);
                        }
                        return unit;
                    }
                }
                else if (playerId == 2)
                {//プレイヤー不問
                    // Code 2 searches the trigger player's field whichever side that is, and
                    // unlike codes 0 and 1 it has no fallback to units killed by abilities, so a
                    // unit that has left the field yields null.
                    ServerPlayerInfo player = BattleServer.Instance.BattleInfo.GetTurnPlayer(info.TriggerPlayer);
                    return player.FieldInfo.GetUnit(trgHandle);
                }
                else if (playerId == 3)
                {
                    // Code 3 matches only when the trigger is the user's own card: the same turn
                    // and the same handle.
                    if (info.UserPlayerTurn == info.TriggerPlayer && info.UserHandle == trgHandle)
                    {
                        ServerPlayerInfo player = BattleServer.Instance.BattleInfo.GetTurnPlayer(info.UserPlayerTurn);
                        return player.FieldInfo.GetUnit(trgHandle);
                    }
                }
                // Null means that the side code did not match, or that no unit with the handle was
                // found in the places searched.
                return null;
            }

            /// <summary>
            /// ジョーカーアビリティの使用条件をチェック
            /// </summary>
            public bool CheckJokerActivateCondition(ServerPlayerInfo selfPlayer, ServerBaseCardInfo cardInfo)
            {
                // The opposing player is found from the owner's index, and the pair is written to
                // fields before any check runs.
                ServerPlayerInfo oppoPlayer = GetRivalPlayer(selfPlayer.Index);
                bool ret = false;
                m_SelfPlayer = selfPlayer;
                m_OppoPlayer = oppoPlayer;

                // Each non-placeholder ability is checked in turn, and the loop stops at the first
                // one that can be used. The result is therefore true if any ability can be used.
                // If the card has no abilities that resolve, or none can be used, the result is
                // false.
                foreach (string name in cardInfo.Abilities)
                {//能力が複数
                    // Entries equal to this literal name are skipped without a lookup, so they
                    // never affect ret.
                    if (name == "ダミー")
                        continue;

                    // A name that resolves to null is skipped and leaves ret as it was; because
                    // the loop breaks on true, ret is already false at that point.
                    AbilityInfo abilityInfo = SingletonMonoBehaviour<AbilityManager>.Instance.GetAbilityByName(name);
                    if (abilityInfo != null)
                    {
                        // Logging is off while the checks below run, so checking whether a joker
                        // can be used does not add ability log entries.
                        m_IsAbilityLog = false;
                        // The check context uses the Dummy timing and a Player trigger, with the
                        // owner's turn as both trigger player and user, and no card handles.
                        CheckInfo info = new CheckInfo(Ability_Timing.Dummy, Ability_TriggerType.Player, selfPlayer.Turn, CardHandle.None, CardHandle.None, selfPlayer.Turn, null);
                        // The three stages run in order, and each runs only if the previous one
                        // returned true, so ret is false at the first stage that fails.
                        ret = CheckActivateCondition(info, selfPlayer, oppoPlayer, abilityInfo.ActivateCondition);
                        if (ret)
                        {//発動条件
                            ret = CheckAddConditions(info, selfPlayer, oppoPlayer, abilityInfo);
                            if (ret)
                            {//追加条件
                                // Both flags are false and no BtlInfo is passed; the ability
                                // counts as usable only if this target listing also returns true.
                                ret = TargetListUp(selfPlayer.Index, CardHandle.None, abilityInfo, false, false, info.TriggerInfo, (BtlInfo)null);
                            }
                        }
                        // Logging is turned back on before the break test, so it is restored
                        // whether the loop stops here or goes on to the next ability.
                        m_IsAbilityLog = true;
                        if (ret)
                            break;
                    }
                }

                // Returns false for a card with no abilities, or with only skipped or unresolved
                // names, because ret starts false.
                return ret;
            }
            #endregion
        }
    }
}
