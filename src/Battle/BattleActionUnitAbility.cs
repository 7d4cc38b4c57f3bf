/*
 * Plays the on-screen effects for one unit ability action and then passes the ability's result to
 * AbilityManager. Entry locks player input and finds the invoking unit. Exec runs a per-frame
 * state machine in Direction, and Leave applies the efficacy or the player parameters. Direction
 * shows an optional special move effect, then a normal per-target effect run as a coroutine on
 * BattleDirectionController, and it finishes only after both life-change animations have reported
 * back through the damage-end callbacks. Every sound cue goes through PlaySE, which plays each cue
 * at most once per action instance.
 */
using Battle;
using Battle.Server;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UniRx;

namespace Battle
{
    /// <summary>
    /// Coroutine callbacks write m_DirectionState from outside Exec. The LoadWait states do no work
    /// of their own; they keep Direction idle until one of those callbacks moves the state on.
    /// </summary>
    public class BattleActionUnitAbility : BaseBattleAction
    {
        /// <summary>
        /// States run in declaration order with two shortcuts. SpecialEffectSetup jumps to
        /// NormalEffectSetup when no special effect applies, and NormalEffectSetup jumps to End
        /// when the normal effect shows nothing.
        /// </summary>
        private enum DirectionState
        {
            SpecialEffectSetup = 0,
            SpecialEffectLoadWait,
            SpecialEffectWait,
            NormalEffectSetup,
            NormalEffectLoadWait,
            NormalEffectWait,
            End,
        }

        /// <summary>
        /// Entry resets this to SpecialEffectSetup. Direction and the coroutine callbacks both
        /// advance it.
        /// </summary>
        private DirectionState m_DirectionState = DirectionState.SpecialEffectSetup;
        /// <summary>
        /// Server data for the action: the invoking player and unit index (-1 when there is no
        /// unit), the ability and card ids, the target units, the BP values that are read in target
        /// order, the action and efficacy types, the effect label, and the player Lp values that
        /// PlayerDamage compares against the displayed ones.
        /// </summary>
        private ActionInfoUnitAbility m_Info = null;

        // 通常エフェクト表示タイマー
        private float m_timer = 0.0f;

        // 発動者
        private Unit m_InvokeUnit = null;

        // 攻撃時の属性
        private CardColor m_AtkElement;

        // 特殊エフェクト用のMoveEffectControllerを保持しておく
        private MoveEffectController m_SpMoveEffect = null;
        /// <summary>
        /// Fetched only when the ability has a special effect entry; it runs the CreateSpEffects
        /// coroutine.
        /// </summary>
        private MoveEffectManager m_MoveEffectManager;

        // 生成したエフェクトを保持しておく(今は特殊エフェクトのみ保持)
        private List<GameObject> m_Effects = new List<GameObject>();

        // 再生済みSEを保持しておく
        private List<BattleSEManager.CueId> m_ExecutedSE = new List<BattleSEManager.CueId>();

        //エフェクトタイミングのフラグ
        private bool m_IsPlayerDamage = false;
        /// <summary>
        /// Each flag is set when a life-change animation starts and cleared by that animation's end
        /// callback. The End state waits until both are false.
        /// </summary>
        private bool m_DamageDirectionSelf = false;
        private bool m_DamageDirectionOpponent = false;

        // 特殊エフェクトデータ
        private static readonly int[] ResPath_SpEffects = 
        {
            9,
            12,
            9,
            9,
            9,
            9,
            3,
            3,
            13,
            14,
            15,
            9,
            9,
            3,
            9,
            9,
            16,
            17,
            9,
            9,
            9,
            9,
            9,
            9,
            9,
        };

        // カード単位でエフェクトを表示するラベル
        private static readonly List<ServerUnitLabelDefine.SpEffectLabel> SpEffectCheckElement = new List<ServerUnitLabelDefine.SpEffectLabel>
        {
            ServerUnitLabelDefine.SpEffectLabel.NoElementAbilitySelected,
            ServerUnitLabelDefine.SpEffectLabel.ActiveGuard,
            ServerUnitLabelDefine.SpEffectLabel.BounceGuard,
        };

        /// <summary>
        /// Seconds the normal effect stays on screen before cleanup and damage. The count is built
        /// from Time.deltaTime, so it follows real frame time rather than a frame count.
        /// </summary>
        private static readonly float NormalEffectTimer = 1.0f;

        /// <summary>
        /// Only stores the info. All lookups happen in Entry, so they see the battle state at the
        /// moment the action starts.
        /// </summary>
        public BattleActionUnitAbility(ActionInfoUnitAbility info)
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
            // Blocks player operations while the effects play.
            SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

            // m_IsPlayerDamage makes PlayerDamage run its life change once, even though both the
            // special branch and the normal branch call it.
            m_IsPlayerDamage = false;
            m_SpMoveEffect = null;

            //発動ユニットを取ってくる
            if (m_Info.UnitIndex != -1)
            {
                // Compares the acting player's index with the local player's index to choose which
                // field to search. When UnitIndex is -1, m_InvokeUnit keeps its value and later
                // steps fall back to CardId or Colorless.
                var self = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
                var actionPlayer = BattleContext.Instance.GetPlayer(self);
                m_InvokeUnit = actionPlayer.Field.GetUnitControllerFromIndex(m_Info.UnitIndex);
            }

            // Each run starts from the special-effect check.
            m_DirectionState = DirectionState.SpecialEffectSetup;

            return true;
        }

        protected override bool Exec()
        {
            // Returns true only when Direction reaches End with no damage animation still running;
            // until then it returns false, so Exec is called again.
            return Direction();
        }

        protected override bool Leave()
        {
            // Runs after the effects, so the field changes the ability makes follow its effects on
            // screen. An AbilityId of -1 marks an action with no ability, and only the player
            // parameters are updated for it.
            if (m_Info.AbilityId != -1)
            {
                AbilityManager.Instance.ApplyEfficacy(m_Info);
            }
            else
            {
                AbilityManager.Instance.UpdatePlayerParams(m_Info);
            }
            return true;
        }

        // 演出管理
        private bool Direction()
        {
            switch (m_DirectionState)
            {
                /******************************/
                // 引数にdefine.special_effectを受け取る効果の特殊演出開始
                case DirectionState.SpecialEffectSetup:
                    // Skipping the special effect is the default. It is replaced below only when a
                    // unit index exists and MoveEffectDefine.SpecialEffects has an entry for the
                    // ability.
                    m_DirectionState = DirectionState.NormalEffectSetup;

                    //引数の中に、特殊演出を使うidがあるかどうか
                    if (m_Info.UnitIndex != -1)
                    {
                        var AbilityId = m_Info.AbilityId;

                        if (MoveEffectDefine.SpecialEffects.ContainsKey(AbilityId))
                        {
                            m_DirectionState = DirectionState.SpecialEffectLoadWait;

                            AbilityInfo info = AbilityManager.Instance.GetAbilityById(AbilityId);

                            var effectInfo = MoveEffectDefine.SpecialEffects[AbilityId];

                            // The coroutine runs on MoveEffectManager. Its callback receives the
                            // created objects, keeps the first object's MoveEffectController to
                            // poll for completion, and stores every object for EffectClear.
                            m_MoveEffectManager = BattleObjects.Get<MoveEffectManager>(EObject.BattleManager);

                            m_MoveEffectManager.StartCoroutine(m_MoveEffectManager.CreateSpEffects(
                                effectInfo,
                                m_Info.PlayerIndex,
                                m_Info.UnitIndex,
                                m_Info.TarUnitList,
                                info,
                                m_InvokeUnit,
                                (list) =>
                                {
                                    // エフェクトが作成された
                                    if (list.Count > 0)
                                    {
                                        // 外部スクリプトがobjectの非アクティブ化などで止められた時のためにnullならセット
                                        if (m_SpMoveEffect == null)
                                        {
                                            m_SpMoveEffect = list[0].GetComponent<MoveEffectController>();
                                        }

                                        // 後に削除する可能性があるのでデータは保持している
                                        m_Effects.AddRange(list);
                                    }

                                    // The state advances even when the list is empty. In that case
                                    // m_SpMoveEffect stays null, SpecialEffectWait treats null as
                                    // finished, and Direction does not stall.
                                    m_DirectionState = DirectionState.SpecialEffectWait;
                                }));
                        }
                    }
                    break;

                // 演出ロード待ち
                case DirectionState.SpecialEffectLoadWait:
                    // Idle until the CreateSpEffects callback sets SpecialEffectWait.
                    break;

                // 演出終了待ち
                case DirectionState.SpecialEffectWait:
                    // 終了判定
                    if (m_SpMoveEffect == null || m_SpMoveEffect.IsEnd())
                    {
                        // The special objects are destroyed before the life change and before the
                        // normal effect starts.
                        EffectClear();

                        // Starting the damage here means the life change plays before the normal
                        // effect. The later PlayerDamage calls then return at once because
                        // m_IsPlayerDamage is set.
                        PlayerDamage();
                        
                        m_DirectionState = DirectionState.NormalEffectSetup;
                    }
                    break;
                /******************************/
                // 通常演出開始
                case DirectionState.NormalEffectSetup:
                    //カードの攻撃表示
                    if (m_InvokeUnit)
                    {
                        // m_AtkElement sets the color of the hit effect in SetBpInfo and
                        // SetHitCommonInfo.
                        m_AtkElement = m_InvokeUnit.CardInfo.Color;
                    }
                    else if (m_Info.CardId != -1)
                    {
                        // 場にいないユニットの場合はサーバからもらう
                        var card = General.BaseCardInfoDB.GetInfo(new CardID((uint)m_Info.CardId)) as Card;
                        // When the invoker is not on the field, its color comes from the static
                        // card database entry for CardId.
                        m_AtkElement = card.Color;
                    }
                    else
                    {
                        m_AtkElement = CardColor.Colorless;
                    }

                    // Cleared so NormalEffectWait counts from zero for this action.
                    m_timer = 0.0f;

                    // 通常演出開始
                    m_DirectionState = DirectionState.NormalEffectLoadWait;

                    var direction = BattleObjects.Get<BattleDirectionController>(EObject.BattleManager);
                    // A true result means something was shown, so Direction waits the fixed time.
                    // A false result means there is nothing to watch, so damage starts at once and
                    // Direction goes straight to End.
                    direction.StartCoroutine(UnitEffect(isEffect =>
                    {
                        if (isEffect)
                        {
                            m_DirectionState = DirectionState.NormalEffectWait;
                        }
                        else
                        {
                            //エフェクトが無い場合は、プレイヤーダメージとかは先に流す
                            PlayerDamage();

                            m_DirectionState = DirectionState.End;
                        }
                    }));
                    break;

                // 通常演出ロード待ち
                case DirectionState.NormalEffectLoadWait:
                    // Idle until UnitEffect calls back.
                    break;

                // 通常演出終了待ち
                case DirectionState.NormalEffectWait:
                    // Example: at a steady 60 fps the timer passes 1.0 on the 61st frame, because
                    // the test is strictly greater than.
                    m_timer += Time.deltaTime;

                    //通常演出の終了判定は一律に時間で判定する
                    if (m_timer > NormalEffectTimer)
                    {
                        // Clears any special objects still held. The normal effects played through
                        // BattleEffectManager are not kept in m_Effects.
                        EffectClear();

                        PlayerDamage();

                        m_DirectionState = DirectionState.End;
                    }
                    break;
                case DirectionState.End:
                    //ダメージエフェクトが終わってたら終わりに。
                    if (!m_DamageDirectionSelf && !m_DamageDirectionOpponent)
                    {
                        // True ends Exec, after which Leave applies the ability.
                        return true;
                    }
                    break;
            }

            // False keeps Exec being called on the next frame.
            return false;
        }

        /// <summary>
        /// Coroutine that picks the normal effect for each target and reports through callBack
        /// whether any effect was played. It loads the SR effect first, then uses either the label
        /// path or the action-type path.
        /// </summary>
        private IEnumerator UnitEffect(UnityAction<bool> callBack)
        {
            // 演出を行ったかどうか
            bool result = false;

            //能力のエフェクトを消して必殺技のエフェクトを作る。
            GameObject srEffect = null;
            // When MoveEffectDefine.SREffects has the ability and IsUseSpEffect is set, its prefab
            // is loaded and replaces the default per-target effects below. The coroutine does not
            // go on until the load completes.
            if (MoveEffectDefine.SREffects.ContainsKey(m_Info.AbilityId)
                && MoveEffectDefine.SREffects[m_Info.AbilityId].IsUseSpEffect)
            {
                yield return ResourceManager<SpecialEffectResource.ERes, GameObject>.GetLoad(MoveEffectDefine.SREffects[m_Info.AbilityId].Effect)
                    .StartAsCoroutine(effect =>
                    {
                        srEffect = effect;
                    });
                // The SR cue plays once here rather than per target.
                PlaySE(MoveEffectDefine.SREffects[m_Info.AbilityId].SE);
            }

            //ユニットデモ
            if (m_Info.EffectLabel != ServerUnitLabelDefine.SpEffectLabel.Dummy)
            {
                // Any label other than Dummy takes the label path in UnitSpEffect instead of the
                // action-type path, and the coroutine ends there.
                callBack(UnitSpEffect(srEffect));
                yield break;
            }

            // Used only for the invoker's voice line at the end.
            var ability = AbilityManager.Instance.GetAbilityById(m_Info.AbilityId);

            // 陣営
            bool isSelf = false;
            PlayerController selfp = null;
            // 演出を行うためのユニットの情報
            Unit unit = null;

            // Indexes TarBpList. It advances only for targets whose unit is found and whose action
            // type reads a value, so entries are read in target order.
            var bp = 0;

            //複数枚でも均等割り
            var countIndex = new Dictionary<CardHandle, int>();
            // Holds, for each card handle, how many more entries follow the current one in the
            // list. Example: a handle listed three times starts at 2, and the loop below hands out
            // 2, 1, 0 in turn.
            foreach (var uni in m_Info.TarUnitList)
            {
                if (!countIndex.ContainsKey(uni.CardHandle))
                {
                    countIndex.Add(uni.CardHandle, 0);
                }
                else
                {
                    countIndex[uni.CardHandle]++;
                }
            }

            // ユニット分演出を行う。
            foreach (ServerUnitInfo serverUnitInfo in m_Info.TarUnitList)
            {
                // Null entries are skipped without touching countIndex or bp.
                if (serverUnitInfo == null)
                {
                    continue;
                }

                // 自陣営、敵陣営を判定
                var param = BattleContext.Instance.UserDataSelf.Param;
                // The side is chosen by comparing the target's Turn with the local player's turn
                // value.
                isSelf = param.turn == serverUnitInfo.Turn;
                selfp = BattleContext.Instance.GetPlayer(isSelf);
                // サーバーと同期できていない可能性があるためnullの可能性があるので注意。
                // 上記については演出不整合という危険性あり
                unit = selfp.Field.GetUnitControllerFromIndex(serverUnitInfo.Index);
                if (unit != null)
                {
                    // 実行能力の効果によって演出を変える。
                    switch (m_Info.ActionType)
                    {
                        case Server.Ability.Ability_ActionType.None:
                            break;
                        case Server.Ability.Ability_ActionType.Bp:
                            // The last count is the viewCount for this target. In SetBpInfo a
                            // BP-down hit effect plays only on the last duplicate, where viewCount
                            // is 0.
                            result |= SetBpInfo(m_Info.EfficacyType, unit, serverUnitInfo, m_Info.TarBpList[bp++], srEffect, countIndex[serverUnitInfo.CardHandle]);
                            break;
                        case Server.Ability.Ability_ActionType.StateUp:
                            result |= SetStatusUpInfo(m_Info.EfficacyType, unit, serverUnitInfo, m_Info.TarBpList[bp++], srEffect);
                            break;
                        case Server.Ability.Ability_ActionType.StateDown:
                            result |= SetStatusDownInfo(m_Info.EfficacyType, unit, serverUnitInfo, m_Info.TarBpList[bp++], srEffect);
                            break;
                        case Server.Ability.Ability_ActionType.HitCommon:
                            result |= SetHitCommonInfo(m_Info.EfficacyType, unit, serverUnitInfo, m_Info.TarBpList[bp++], srEffect);
                            break;
                            //効果はあるがダメージを食わない能力はここに晒しなさい
                        case Server.Ability.Ability_ActionType.NotBp:
                        case Server.Ability.Ability_ActionType.ActiveGuard:
                        case Server.Ability.Ability_ActionType.BounceGuard:
                        case Server.Ability.Ability_ActionType.DestroyGuard:
                        case Server.Ability.Ability_ActionType.ExcludeGuard:
                            // Action types that carry a value but deal no BP damage all share the
                            // element barrier effect, and each still reads one TarBpList entry.
                            result |= SetNoEffectInfo(m_Info.EfficacyType, unit, serverUnitInfo, m_Info.TarBpList[bp++]);
                            break;
                        default:
                            break;
                    }
                }
                // The count drops even when the unit was not found, so the remaining duplicates of
                // the same handle still count down to 0.
                countIndex[serverUnitInfo.CardHandle]--;
            }

            //ユニットの能力内容
            if (m_InvokeUnit != null)
            {
                // The invoker's voice plays only when no special move effect ran for this action.
                if (m_SpMoveEffect == null)
                {
                    m_InvokeUnit.PlayVoiceAbilityHit(ability);
                }
            }

            // Reports true if any helper played something. Direction then waits the fixed time;
            // otherwise it moves to damage at once.
            callBack(result);
        }

        /// <summary>
        /// Returns false only for NoEffect; every other efficacy counts as shown. A positive change
        /// plays the status-up effect and the BP-up window, a negative one plays the BP-down
        /// window, and zero plays only an effect. Example: -300 applied three times to one card
        /// opens three BpDown windows with viewCount 2, 1, 0, and the hit effect plays once on the
        /// last.
        /// </summary>
        private bool SetBpInfo(Server.Ability.Ability_Efficacy efficacyType, Unit unit, ServerUnitInfo serverUnit, int changeValue, GameObject srEffect, int viewCount)
        {
            //効果なし
            if (efficacyType == Server.Ability.Ability_Efficacy.NoEffect)
            {
                return false;
            }

            if (changeValue > 0)
            {
                // BP UPのエフェクト
                if (srEffect == null)
                {
                    // Unlike the down and zero branches, this effect plays for every duplicate,
                    // because viewCount is not checked here.
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(BattleEffectManager.Effect.StatusUp, unit.gameObject.transform.position + Vector3.back, null);
                    PlaySE(BattleSEManager.CueId.kBPGain);
                }

                BpInfoManager.Instance.SetWindow(unit, BpInfoController.EWindowType.BpUp, changeValue, viewCount);
            }
            else if (changeValue < 0)
            {
                // BP DOWNのエフェクト
                if (srEffect == null && viewCount == 0)
                {
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffectWithElem(BattleEffectManager.EffectElem.Hit, m_AtkElement, unit.gameObject.transform.position + Vector3.back, null);
                    PlaySE(BattleSEManager.CueId.kHitCardEffectDamage);
                }

                BpInfoManager.Instance.SetWindow(unit, BpInfoController.EWindowType.BpDown, changeValue, viewCount);
            }
            else
            {
                // 変化なしの場合は、BP UP系のエフェクト
                if (srEffect == null && viewCount == 0)
                {
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(BattleEffectManager.Effect.StatusUp, unit.gameObject.transform.position + Vector3.back, null);
                    PlaySE(BattleSEManager.CueId.kBPGain);
                }
            }

            // The SR effect replaces the default effects but plays for every target, whatever the
            // sign of the change.
            if (srEffect != null)
            {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(srEffect, null, unit.gameObject.transform.position + Vector3.back);
            }

            return true;
        }

        /// <summary>
        /// Returns false for NoEffect. Otherwise it plays either the status-up effect with its cue
        /// or the SR effect at the unit.
        /// </summary>
        private bool SetStatusUpInfo(Server.Ability.Ability_Efficacy efficacyType, Unit unit, ServerUnitInfo serverUnit, int changeValue, GameObject srEffect)
        {
            if (efficacyType == Server.Ability.Ability_Efficacy.NoEffect)
            {
                return false;
            }

            if (srEffect == null)
            {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(BattleEffectManager.Effect.StatusUp, unit.gameObject.transform.position + Vector3.back, null);
                PlaySE(BattleSEManager.CueId.kActionRightGive);
            }
            else
            {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(srEffect, null, unit.gameObject.transform.position + Vector3.back);
            }


            return true;
        }

        /// <summary>
        /// Same shape as SetStatusUpInfo, with the status-down effect and the erase cue.
        /// </summary>
        private bool SetStatusDownInfo(Server.Ability.Ability_Efficacy efficacyType, Unit unit, ServerUnitInfo serverUnit, int changeValue, GameObject srEffect)
        {
            if (efficacyType == Server.Ability.Ability_Efficacy.NoEffect)
            {
                return false;
            }

            if (srEffect == null)
            {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(BattleEffectManager.Effect.StatusDown, unit.gameObject.transform.position + Vector3.back, null);
                PlaySE(BattleSEManager.CueId.kActionRightErase);
            }
            else
            {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(srEffect, null, unit.gameObject.transform.position + Vector3.back);
            }

            return true;
        }

        /// <summary>
        /// Same shape again, with the hit effect colored by m_AtkElement.
        /// </summary>
        private bool SetHitCommonInfo(Server.Ability.Ability_Efficacy efficacyType, Unit unit, ServerUnitInfo serverUnit, int changeValue, GameObject srEffect)
        {
            if (efficacyType == Server.Ability.Ability_Efficacy.NoEffect)
            {
                return false;
            }

            if (srEffect == null)
            {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffectWithElem(BattleEffectManager.EffectElem.Hit, m_AtkElement, unit.gameObject.transform.position + Vector3.back, null);
                PlaySE(BattleSEManager.CueId.kHitCardEffectDamage);
            }
            else
            {
                SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(srEffect, null, unit.gameObject.transform.position + Vector3.back);
            }

            return true;
        }

        /// <summary>
        /// Ignores the SR effect. It always takes entry 13 of ResPath_SpEffects as the element
        /// type, colored by the target card, and plays the barrier cue.
        /// </summary>
        private bool SetNoEffectInfo(Server.Ability.Ability_Efficacy efficacyType, Unit unit, ServerUnitInfo serverUnit, int changeValue)
        {
            if (efficacyType == Server.Ability.Ability_Efficacy.NoEffect)
            {
                return false;
            }

            ElementResource res = (ElementResource)SingletonMonoBehaviour<ResourceManager<ElementResource.ERes, GameObject>>.Instance;

            GameObject effect = res.GetElement((ElementResource.EType)ResPath_SpEffects[13], unit.CardInfo.Color);

            SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(effect, null, unit.gameObject.transform.position + Vector3.back);
            PlaySE(BattleSEManager.CueId.kGorgeousEffectBarrierCommon);

            return true;
        }

        //ユニットのデモ
        private bool UnitSpEffect(GameObject srEffect)
        {
            // Label path of UnitEffect. It returns true if an effect was played on at least one
            // found unit; cues for the label are played after the loop.
            var result = false;

            bool viewElement = false;
            // Cache of prefabs keyed by card color. Non-element labels store their single prefab
            // under Colorless.
            Dictionary<CardColor, GameObject> Effect = new Dictionary<CardColor, GameObject>();

            // Labels in SpEffectCheckElement use a prefab that depends on each target's card
            // color. All other labels use one prefab for every target, loaded here through
            // ResPath_SpEffects indexed by the label's integer value.
            if (SpEffectCheckElement.Contains(m_Info.EffectLabel))
            {
                viewElement = true;
            }
            else
            {
                Effect.Add(CardColor.Colorless, ResourceManager<BattleResource.ERes, GameObject>.Get((BattleResource.ERes)ResPath_SpEffects[(int)m_Info.EffectLabel]));
            }

            //ユニットでループ
            foreach (ServerUnitInfo serverUnitInfo in m_Info.TarUnitList)
            {
                Unit unit = null;

                var param = BattleContext.Instance.UserDataSelf.Param;
                var isSelf = param.turn == serverUnitInfo.Turn;
                var selfp = BattleContext.Instance.GetPlayer(isSelf);
                unit = selfp.Field.GetUnitControllerFromIndex(serverUnitInfo.Index);
                if (unit == null)
                {
                    continue;
                }

                GameObject effect = null;

                // With no SR effect, each target gets the label prefab; otherwise the SR prefab is
                // used for every target.
                if (srEffect == null)
                {
                    if (viewElement)
                    {
                        // Resolves one element prefab per color and reuses it. Example: three
                        // targets of the same color trigger one GetElement call.
                        CardColor element = unit.CardInfo.Color;
                        if (Effect.ContainsKey(element))
                        {
                            effect = Effect[element];
                        }
                        else
                        {
                            ElementResource res = (ElementResource)SingletonMonoBehaviour<ResourceManager<ElementResource.ERes, GameObject>>.Instance;
                            effect = res.GetElement((ElementResource.EType)ResPath_SpEffects[(int)m_Info.EffectLabel], element);
                            Effect.Add(element, effect);
                        }
                    }
                    else
                    {
                        effect = Effect[CardColor.Colorless];
                    }

                    // A null prefab is skipped, so result stays false unless some target actually
                    // showed an effect.
                    if (effect != null && unit != null)
                    {
                        SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(effect, null, unit.gameObject.transform.position + Vector3.back);
                        result = true;
                    }
                }
                else
                {
                    // This path relies on the null unit check at the top of the loop.
                    SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(srEffect, null, unit.gameObject.transform.position + Vector3.back);
                    result = true;
                }
            }

            // Plays the label's cue once after all targets. Labels not listed with a cue play
            // none.
            switch (m_Info.EffectLabel)
            {
                case ServerUnitLabelDefine.SpEffectLabel.Dummy:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.Trample:
                    PlaySE(BattleSEManager.CueId.kSpEffectTrample);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.AttackSelectActive:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.NoAttackSelected:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.ForceDuel:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.NotBlock:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.NoElementAbilitySelected:
                    PlaySE(BattleSEManager.CueId.kGorgeousEffectBarrierCommon);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.ActiveGuard:
                    PlaySE(BattleSEManager.CueId.kGorgeousEffectBarrierCommon);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.UnBlockable:
                    PlaySE(BattleSEManager.CueId.kSpEffectUnBlockable);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.NoTurnstartActiveRefresh:
                    PlaySE(BattleSEManager.CueId.kActionRightErase);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.ForceBlock:
                    PlaySE(BattleSEManager.CueId.kActionRightErase);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.NowBpGuard:
                    PlaySE(BattleSEManager.CueId.kActionRightGive);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.BpGuard:
                    PlaySE(BattleSEManager.CueId.kActionRightGive);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.BounceGuard:
                    PlaySE(BattleSEManager.CueId.kGorgeousEffectBarrierCommon);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.DeathGuard:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.UnableAbilityOverClock:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.SpeedMove:
                    PlaySE(BattleSEManager.CueId.kSpEffectSpeedMove);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.Fortitude:
                    PlaySE(BattleSEManager.CueId.kSpEffectFortitude);
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.BpGuardByEffect:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.DisableAbility:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.ExcludeGuard:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.DestroyGuard:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.NotAttack:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.NotEvolve:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.SelectorHack:
                    break;
                case ServerUnitLabelDefine.SpEffectLabel.Num:
                    break;
                default:
                    break;
            }

            return result;
        }

        // 演出時に生成されたエフェクトを削除
        private void EffectClear()
        {
            // Destroyed objects compare equal to null in Unity, so entries removed elsewhere are
            // skipped.
            for (int i = 0; i < m_Effects.Count; i++)
            {
                if (m_Effects[i] != null)
                {
                    Object.Destroy(m_Effects[i]);
                }
            }
            // Emptied so a later call does not try the same objects again.
            m_Effects.Clear();
        }

        // SEを再生
        private void PlaySE(BattleSEManager.CueId cueId)
        {
            // 再生済みだったら再生しない
            if (!m_ExecutedSE.Contains(cueId))
            {
                // Recording the cue means later targets or steps asking for it stay silent.
                // Example: three BP-up targets give one kBPGain.
                SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(cueId, null);
                m_ExecutedSE.Add(cueId);
            }
        }

        //プレイヤーは今回ダメージ受けたかどうか
        private bool IsPlayerSelfDamage()
        {
            // Any difference between the server Lp and the displayed Lp, up or down, counts as
            // damage.
            return m_Info.SelfPlayer.Lp != BattleContext.Instance.PlayerSelf.PlayerInfo.Lp;
        }

        private bool IsPlayerOpponentDamage()
        {
            return m_Info.OppoPlayer.Lp != BattleContext.Instance.PlayerOpponent.PlayerInfo.Lp;
        }

        //ユニットのダメージ演出
        private void PlayerDamage()
        {
            // Once a life change has started for this action, later calls do nothing.
            if (m_IsPlayerDamage)
            {
                return;
            }

            var IsSelfDamage = false;
            if (IsPlayerSelfDamage())
            {
                m_IsPlayerDamage = true;
                m_DamageDirectionSelf = true;
                IsSelfDamage = true;
                // The self player's animation is passed true, and SelfPlayerDamageEnd clears the
                // flag that End waits on.
                BattleContext.Instance.PlayerSelf.OnLifeChange(m_Info.SelfPlayer.Lp, true, SelfPlayerDamageEnd);
            }

            if (IsPlayerOpponentDamage())
            {
                m_IsPlayerDamage = true;
                m_DamageDirectionOpponent = true;
                // The flag passed is true only when the self player took no damage, so when both
                // lose life only one of the two calls gets true.
                BattleContext.Instance.PlayerOpponent.OnLifeChange(m_Info.OppoPlayer.Lp, !IsSelfDamage, OpponentPlayerDamageEnd);
            }
        }

        /// <summary>
        /// Called when the self player's life-change animation ends; it lets End finish.
        /// </summary>
        private void SelfPlayerDamageEnd()
        {
            m_DamageDirectionSelf = false;
        }

        /// <summary>
        /// Called when the opponent's life-change animation ends, for the same purpose.
        /// </summary>
        private void OpponentPlayerDamageEnd()
        {
            m_DamageDirectionOpponent = false;
        }
    }
}
