/*
 * Applies one of a card ability's two efficacies on the server and records the result as actions.
 * The public ApplyEfficacy copies selection settings and target lists from an AblInfo into manager
 * fields, then the private overload picks the first or second efficacy and its disappear timing,
 * resets per-application state, and dispatches on the efficacy type to a handler. Handlers share
 * state through fields such as TarUnitList, TarCardList, TarBpList, m_Ability, m_EfficacyType,
 * m_IsCheckOnly and m_IsAbilityCondition, so these must be set before dispatch. CreateAction and
 * the AddAction overloads turn the current targets into ActionInfoUnitAbility records queued on
 * the server action manager. AddSpEffect and OverWriteAbility add, remove or overwrite
 * special-effect labels on target units and queue the matching action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle.Server.Ability
{
    // ・★・ ---------------------------------------------------------- ・★・
    /// <summary>
    /// カード能力の管理（サーバー側）.
    /// </summary>
    public partial class BattleServerAbilityManager
    {
        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// 効果を適用する
        /// </summary>
        public bool ApplyEfficacy(AbilityInfo ability, bool isSecond, List<ServerUnitInfo> unitList, List<ServerCardInfo> cardList, AblInfo ablInfo)
        {
            // A missing AblInfo ends the call at once with false, before any shared field or
            // target list is touched. The warning still reads ability.Name, so ability must not be
            // null even on this path.
            if(ablInfo == null)
            {
                // Tags the warning with which of the ability's two efficacies was being applied:
                // "1st" for Efficacy, "2nd" for Efficacy2.
                string second = "1st";
                if(isSecond)
                {
                    second = "2nd";
                }
                Debug.LogWarning("<color=yellow>ApplyEfficacy[ " + ability.Name + " ] " + second + " ablInfo is NULL !!!</color>");
                return false;
            }

            // Copies the selection and targeting settings into fields that the handler methods
            // read. They keep these values after the call returns, until the next ApplyEfficacy
            // overwrites them.
            m_SelectNum = ablInfo.m_SelectNum;
            m_SelectMax = ablInfo.m_SelectMax;
            m_RandomSelectNum = ablInfo.m_RandomSelectNum;
            m_tarPlayer1 = ablInfo.m_tarPlayer1;
            m_tarPlayer2 = ablInfo.m_tarPlayer2;
            // m_IsAbilityCondition decides whether AddSpEffect and OverWriteAbility grant an
            // effect (true) or take it away (false).
            m_IsAbilityCondition = ablInfo.m_IsAbilityCondition;
            m_EffectTimingCount = ablInfo.m_EffectTimingCount;
            m_FromCemetary = ablInfo.m_FromCemetary;
            m_JokerAbility = ablInfo.m_JokerAbility;

            // The shared target list is replaced only when the caller passes at least one unit. An
            // empty list leaves TarUnitList as the previous application left it. A null list
            // throws here, because Count is read directly.
            if (unitList.Count > 0)
            {
                // コピーする
                TarUnitList.Clear();
                // AddRange copies the references into TarUnitList, so later changes to the
                // caller's list do not change the targets. The unit objects themselves are shared,
                // not copied.
                TarUnitList.AddRange(unitList);
            }
            // Follows the same rule as the unit list: an empty card list keeps the previous
            // TarCardList contents.
            if (cardList.Count > 0)
            {
                // コピーする
                TarCardList.Clear();
                TarCardList.AddRange(cardList);
            }

            // Always runs the real application path, because isChk keeps its default of false.
            // Check-only runs come only from callers of the private overload.
            return ApplyEfficacy(ability, ablInfo, isSecond);
        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// 効果を適用する
        /// </summary>
        private bool ApplyEfficacy(AbilityInfo ability, AblInfo ablInfo, bool isSecond, bool isChk = false)
        {
            // アビリティの効果適用
            Ability_Efficacy efficacyType = Ability_Efficacy.NoEffect;
            // Resolves the acting player and the rival from the using player's turn. Handlers and
            // the death-flag step below read these through m_SelfPlayer and m_OppoPlayer.
            m_SelfPlayer = GetPlayerInfo( ablInfo.m_UsePlayer );
            m_OppoPlayer = GetRivalPlayerInfo( ablInfo.m_UsePlayer );
            m_Ability = ability;
            m_IsSecond = isSecond;
            m_IsCheckOnly = isChk;

            // By default uses the first efficacy and DisappearTimings[0]. The activation timing is
            // the ability's own and does not depend on isSecond.
            CEfficacy efficacy1 = ability.Efficacy;
            Ability_EffectSpan span = ability.DisappearTimings[0];
            Ability_Timing timing = ability.ActivateTiming;

            // For the second efficacy, DisappearTimings must have at least two entries, or the
            // index 1 read throws.
            if (m_IsSecond)
            {
                efficacy1 = ability.Efficacy2;
                span = ability.DisappearTimings[1];
            }

            // A check-only run skips this block. It keeps the previous TarBpList contents and the
            // previous m_EfficacyType, and it adds nothing to the ability counter.
            if (!m_IsCheckOnly)
            {
                // TarBpList is cleared on each real application. CreateAction then pads it with
                // zeros to match the target count.
                TarBpList.Clear();
                // CreateAction returns null while m_IsNormalAction is false, so this setting lets
                // this application queue actions again.
                m_IsNormalAction = true;
                // The efficacy type is copied into m_EfficacyType because the AddAction overloads
                // that take no efficacy argument read it from there.
                efficacyType = efficacy1.EfficacyType;
                m_EfficacyType = efficacyType;
                m_IsNormalAction = true;

                // The ability-result counter goes up by one only when the using player's turn
                // equals MyPlayer's Turn value.
                if (ablInfo.m_UsePlayer == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
                {
                    BattleServer.Instance.BattleInfo.Counter.ResultAbilityNumAdd(1);
                }
            }

            // Stays false for NoEffect and for any efficacy type that has no case below. The
            // method then returns false, and nothing is flagged as applied.
            bool isApply = false;

            // Called before the handler runs. EndEffType below closes the same bracket whether or
            // not the handler applied anything.
            StartEffType();

            // Dispatches on the chosen efficacy's type. Every handler receives the same four
            // arguments and reads the shared fields set above. Its bool result is what this method
            // returns, except when a handler throws.
            switch (efficacy1.EfficacyType)
            {
                // NoEffect does nothing and leaves isApply false.
                case Ability_Efficacy.NoEffect: break;
                case Ability_Efficacy.SpeedAttackTgt:
                    isApply = SpeedAttackTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBpTgt:
                    isApply = AddBpTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SubBpTgt:
                    isApply = SubBpTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.MulBpTgt:
                    isApply = MulBpTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBpXorYorZ:
                    isApply = AddBpXorYorZ( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddTrashXBp:
                    isApply = AddTrashXBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_LostLifeMulX:
                    isApply = AddBp_LostLifeMulX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardAll_AndAddBpXTgt:
                    isApply = DisCardAll_AndAddBpXTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBpAndEndTactics:
                    isApply = AddBpAndEndTactics( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ReActive:
                    isApply = ReActive( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DeleteActRight:
                    isApply = DeleteActRight( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.LevelUpX:
                    isApply = LevelUpX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Trample:
                    isApply = Trample( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.KillTgt:
                    isApply = KillTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.BounceTgt:
                    isApply = BounceTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddMana:
                    isApply = AddMana( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawCard:
                    isApply = DrawCard( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawTriggerX:
                    isApply = DrawTriggerX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawInterceptX:
                    isApply = DrawInterceptX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Back2HandTrashRandomX:
                    isApply = Back2HandTrashRandomX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TrashToHandX:
                    isApply = TrashToHandX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TrashToHandMonsterRandomX:
                    isApply = TrashToHandMonsterRandomX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.PlayerDamage:
                    isApply = PlayerDamage( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardX:
                    isApply = DisCardX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardReserveRandomX:
                    isApply = DisCardReserveRandomX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.UnBlockAbleXYZ:
                    isApply = UnBlockAbleXYZ( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.BounceGuardX:
                    isApply = BounceGuardX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TargetToTrash:
                    isApply = TargetToTrash( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Fortitude:
                    isApply = Fortitude( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DeleteTgt:
                    isApply = DeleteTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TrashToHandTriggerRandomX:
                    isApply = TrashToHandTriggerRandomX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardAllHand:
                    isApply = DisCardAllHand( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawXElementYRaceZCategoryCardsA:
                    isApply = DrawXElementYRaceZCategoryCardsA( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_TrashXRaceMulY:
                    isApply = AddBp_TrashXRaceMulY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SubBp_MyFieldXYZRaceMonstersMulA:
                    isApply = SubBp_MyFieldXYZRaceMonstersMulA( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_MyFieldXYZRaceMonstersMulA:
                    isApply = AddBp_MyFieldXYZRaceMonstersMulA( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ElementBLessXYZAB:
                    isApply = ElementBLessXYZAB( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ActiveGuardX:
                    isApply = ActiveGuardX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.NoTurnStartActiveRefresh:
                    isApply = NoTurnStartActiveRefresh( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_LifeMulX:
                    isApply = AddBp_LifeMulX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawXRaceYCountMaxZ:
                    isApply = DrawXRaceYCountMaxZ( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DecNowMana:
                    isApply = DecNowMana( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ForceBlock:
                    isApply = ForceBlock( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.BpGuardX:
                    isApply = BpGuardX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_MyFieldXYZRaceMonstersMulA_TargetOutside:
                    // The handler is called by its name as written. The case label and the method
                    // name differ in letter case.
                    isApply = AddBp_MyFieldXYZRaceMonstersmula_TargetOutside( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DeathGuardX:
                    isApply = DeathGuardX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TriggerAndTargetEachBpDamage:
                    isApply = TriggerAndTargetEachBpDamage( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DuelMonsterSameBpAndAddXBp:
                    isApply = DuelMonsterSameBpAndAddXBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.LevelDownX:
                    isApply = LevelDownX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DeckDraw:
                    isApply = DeckDraw( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TargetCardId_XPlayerDeckDelete:
                    isApply = TargetCardid_XPlayerDeckDelete( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Musashi:
                    isApply = Musashi( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.BpDamageGuard:
                    isApply = BpDamageGuard( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DivBpTgt:
                    isApply = DivBpTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawMonsterOrEvoCard:
                    isApply = DrawMonsterOrEvoCard( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.CopyTgtHandRandomX:
                    isApply = CopyTgtHandRandomX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawXYZRaceCardsA:
                    isApply = DrawXYZRaceCardsA( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Summon:
                    isApply = Summon( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_RivalFieldNonActiveMonstersMulX:
                    isApply = AddBp_RivalFieldNonActiveMonstersMulX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardAll_AndDrawSameNum:
                    isApply = DisCardAll_AndDrawSameNum( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawTargetRaceCardX:
                    isApply = DrawTargetRaceCardX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.PlayerLifeRecovery:
                    isApply = PlayerLifeRecOvery( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.NotSelectBlock:
                    isApply = NotSelectBlock( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TrashToHandInterceptRandomX:
                    isApply = TrashToHandInterceptRandomX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisableAbility:
                    isApply = DisableAbility( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawXElementInterceptY:
                    isApply = DrawXElementInterceptY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.BpDamageByEffectGuard:
                    isApply = BpDamageByEffectGuard( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ExclusionToHandX:
                    isApply = ExclusiontoHandX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.JokerGaugeSubX_TargetPlayer:
                    isApply = JokerGaugesubX_TargetPlayer( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.JokerGaugeAddX_TargetPlayer:
                    isApply = JokerGaugeaddX_TargetPlayer( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ReserveTargetToTrash:
                    isApply = ReserveTargetToTrash( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ExcludeGuardX:
                    isApply = ExcludeGuardX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.BackToDeck:
                    isApply = BacktoDeck( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.NotSelectAttack:
                    isApply = NotSelectAttack( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddDeckXBp:
                    isApply = AddDeckXBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Summon_Virus:
                    isApply = Summon_Virus( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Damage_NumberOfXField:
                    isApply = Damage_NumberOfXField( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Damage_XPlayerDeckNum:
                    isApply = Damage_XPlayerDeckNum( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_XExclusion:
                    isApply = AddBp_XExclusion( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Damage_TriggerBp:
                    isApply = Damage_TriggerBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.RandomBounce_XReserveZoneCard:
                    isApply = RandomBounce_XReserveZoneCard( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddMana_XPlayersY:
                    isApply = AddMana_XPlayersY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.RandomYDisCard_OverLevelOfX:
                    isApply = RandoMydisCard_OverLevelOfX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.NotEvolve:
                    isApply = NotEvolve( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SalvageTarget:
                    isApply = SalvageTarget( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AntiVirus:
                    isApply = AntiVirus( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Bounce_XReserveZoneCard:
                    isApply = Bounce_XReserveZoneCard( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Damage_XTrashYRace:
                    isApply = Damage_XTrashYRace( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Damage_XPlayerHand:
                    isApply = Damage_XPlayerHand( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.Damage_XPlayerTrashYElementZ:
                    isApply = Damage_XPlayerTrashYElementZ( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_XFieldYRaceMonsterCount:
                    isApply = AddBp_XFieldYRaceMonsterCount( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SelectorHack:
                    isApply = SelectorHack( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TargetCopy:
                    isApply = TargetCopy( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.CopyTriggerMonsterBp:
                    isApply = CopyTriggerMonsterBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.NotSelectBlock_XField_TargetBpY:
                    isApply = NotSelectBlock_XField_TargetBpY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_XFieldRaceNumY:
                    isApply = AddBp_XFieldRaceNumY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TargetKill_XPlayer_YLifeDamage:
                    isApply = TargetKill_XPlayer_YLifeDamage( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddMana_XFieldLvYZ:
                    isApply = AddMana_XFieldLvYZ( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TargetKill_AddMana_TargetCost:
                    isApply = TargetKill_addMana_TargetCost( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SwitchBp:
                    isApply = SwitchBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_XPlayer_YCard_ZValue:
                    isApply = AddBp_XPlayer_YCard_ZValue( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.UnBlockableXTriggerY:
                    isApply = UnBlockableXTriggerY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddHandXBp:
                    isApply = AddHandXBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_TrashXElementMulY:
                    isApply = AddBp_TrashXElementMulY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_TrashMonsterMulX:
                    isApply = AddBp_TrashMonsterMulX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.PlayerDamageX_AndAddBpY:
                    isApply = PlayerDamageX_AndAddBpY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardRandomX_AndAddBpY:
                    isApply = DisCardRandomX_AndAddBpY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardX_AndAddBpY:
                    isApply = DisCardX_AndAddBpY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_ChoiceCardBp:
                    isApply = AddBp_ChoiceCardBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBpAndAddAbilityY:
                    isApply = AddBpAndAddAbilityY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_AndCanSelectActiveMonster:
                    isApply = AddBp_AndCanSelectActiveMonster( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBpTgt_AndTurnEnd:
                    isApply = AddBptgt_AndTurnEnd( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SubBp_AndSetNonActive:
                    isApply = SubBp_AndSetNonActive( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SubBpTgt_NoUseActRight:
                    isApply = SubBpTgt_NoUseActright( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SubBp_MyFieldXElementMonsterMulY:
                    isApply = SubBp_MyFieldXElementMonsterMulY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.CanSelectActiveMonster:
                    isApply = CanSelectActiveMonster( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ReActiveReAttackable:
                    isApply = ReactiveReattackable( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.NotSelectedAtkTgt:
                    isApply = NotSelectedAtkTgt( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.OverWriteAbility0param:
                    isApply = OverWriteAbility0param( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddAbilityX:
                    isApply = AddAbilityX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ForceActDuel:
                    isApply = ForceActDuel( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ForceAttack:
                    isApply = ForceAttack( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.UseSpAbility:
                    isApply = UseSpAbility( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawEvoX:
                    isApply = DrawEvoX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawTacticsX:
                    isApply = DrawTacticsX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardXDrawX:
                    isApply = DisCardXDrawX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.CardDrawAndExDrawTrigger:
                    isApply = CardDrawAndExDrawTrigger( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.CardDrawAndExDrawEvo:
                    isApply = CardDrawAndExDrawEvo( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawXElementMonsterY:
                    isApply = DrawXElementMonsterY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.TrashToHandTopOfX:
                    isApply = TrashToHandTopOfX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.PlayerDamage_AndSetNonActive:
                    isApply = PlayerDamage_AndSetNonActive( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.StealX_RivalDeck:
                    isApply = StealX_RivalDeck( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.XPlayerDamage_TargetCost:
                    isApply = XPlayerDamage_TargetCost( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DuelSkip:
                    isApply = DuelSkip( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DisCardX_AndTrashToHandYCategory:
                    isApply = DisCardX_AndTrashToHandYCategory( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawXCpMonsterY:
                    isApply = DrawXCpMonsterY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.AddBp_XFieldColorNumY:
                    isApply = AddBp_XFieldColorNumY( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DestroyGuardX:
                    isApply = DestroyGuardX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.BackToDeckHandAndAllDiscard_DrawHandNum:
                    isApply = BacktoDeckHandAndAllDiscard_DrawHandNum( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawTarget_DeleteCardFromOtherDeckTopX:
                    isApply = DrawTarget_DeleteCardFromOtherDecktopX( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SubDeckXBp:
                    isApply = SubDeckXBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.SubTrashXBp:
                    isApply = SubTrashXBp( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.LifeDamageNumberOfAbility1Target:
                    isApply = LifeDamageNumberofAbility1Target( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawXYCpZCategoryCardsA:
                    isApply = DrawXY_CPZ_CategoryCardsA( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.ReverseActRight:
                    isApply = ReverseActright( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.LifeDamageOfMephisto:
                    isApply = LifeDamageOfMephisto( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawSameTriggerCard:
                    isApply = DrawSameTriggerCard( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawCard_XCountSuccession:
                    isApply = DrawCard_XCountSuccession( ablInfo, efficacy1, span, timing);
                    break;
                case Ability_Efficacy.DrawCard_XSelect:
                    isApply = DrawCard_XSelect( ablInfo, efficacy1, span, timing);
                    // The last case. There is no default, so an efficacy type not listed above
                    // falls through with isApply still false.
                    break;
            }

            // 削除系呪文で自らが対象となった場合、デスアビ発動前から存在しなくなるため柔軟な判定ができるようフラグを立てる
            if (m_IsCheckOnly == false && isApply)
            {
                // The death-flag step runs only after a real, successful application whose ability
                // is triggered by one of the three death timings.
                if (timing == Ability_Timing.BattleDeath ||
                    timing == Ability_Timing.AbilityDeath ||
                    timing == Ability_Timing.MonsterDeath){
                    // The flag is set only when the card using the ability is itself the trigger
                    // card. m_TriggerInfo must be non-null here, or this read throws.
                    if (ablInfo.m_UseCardHandle == ablInfo.m_TriggerInfo.CardHandle){
                        // Looks up the unit on the acting player's own field. If the unit is no
                        // longer there, GetUnit yields null and nothing is flagged.
                        ServerUnitInfo unitInfo = m_SelfPlayer.FieldInfo.GetUnit(ablInfo.m_UseCardHandle);
                        if (unitInfo != null){
                            unitInfo.IsDeadAbility = true;
                        }
                    }
                }
            }

            // Runs in every case, including check-only runs and failed applications. It receives
            // the using player, the using card and the chosen disappear span.
            EndEffType( ablInfo.m_UsePlayer, ablInfo.m_UseCardHandle, span);

            // True means the handler reports that it applied, or in check-only mode that it could
            // apply.
            return isApply;
        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// アクションを生成する
        /// </summary>
        private ActionInfoUnitAbility CreateAction(int playerId, CardHandle cardHandle, int abilityId, Ability_Efficacy efficacyType, Ability_ActionType type, List<ServerUnitInfo> tarUnitList, bool isUiOff, ServerUnitLabelDefine.SpEffectLabel effectLabel)
        {
            // Builds no action while actions are off (m_IsAction) or the current application is
            // not a normal action. Every caller tests for null before queueing, so in those states
            // nothing is queued.
            if (!m_IsAction || !m_IsNormalAction)
            {
                return null;
            }

            // Pads TarBpList with zeros until it is at least as long as the target list, and never
            // shortens it. For example, TarBpList [500] with three targets becomes [500, 0, 0], so
            // each target has a BP entry.
            for (int i = TarBpList.Count; i < tarUnitList.Count; i++)
            {
                TarBpList.Add( 0 );
            }

            // Looks up the acting card on the acting player's field to get its slot index.
            ServerUnitInfo unitInfo = GetPlayerInfo(playerId).FieldInfo.GetUnit(cardHandle);

            // Uses -1 when the card is not a unit on that field.
            int index = unitInfo != null ? unitInfo.Index : -1;

            // Passes the shared TarBpList itself, both players from BattleInfo and the m_CardId
            // field, so those must be set before this call.
            return new ActionInfoUnitAbility(playerId, abilityId, efficacyType, BattleServer.Instance.BattleInfo.MyPlayer, BattleServer.Instance.BattleInfo.OpponentPlayer, index, m_CardId, tarUnitList, TarBpList, type, effectLabel, isUiOff);
        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// アクションリストに追加
        /// </summary>
        private void AddAction(Turn targetPlayer, CardHandle cardHandle, Ability_ActionType state = Ability_ActionType.None)
        {
            // Shortcut that uses the current ability, m_EfficacyType and the shared TarUnitList,
            // with the UI shown and the Dummy effect label.
            AddAction(m_Ability, m_EfficacyType, state, targetPlayer, cardHandle, TarUnitList);
        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// アクションリストに追加
        /// </summary>
        private void AddAction(Turn targetPlayer, CardHandle cardHandle, Ability_ActionType state, List<ServerUnitInfo> tarUnitList)
        {
            // Same as the shortcut above, but with an explicit target list instead of TarUnitList.
            AddAction(m_Ability, m_EfficacyType, state, targetPlayer, cardHandle, tarUnitList);
        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// アクションリストに追加
        /// </summary>
        private void AddAction(AbilityInfo ability, Ability_Efficacy efficacyType, Ability_ActionType type, Turn targetPlayer, CardHandle cardHandle, List<ServerUnitInfo> tarUnitList, ServerUnitLabelDefine.SpEffectLabel effectLabel = ServerUnitLabelDefine.SpEffectLabel.Dummy)
        {
            // The action is shown in the UI. The label-first overload below passes true instead to
            // hide it.
            bool isUiOff = false;

            // Converts the Turn to a player id. CreateAction may return null, in which case
            // nothing is queued.
            ActionInfoUnitAbility action = CreateAction(GetPlayerId(targetPlayer), cardHandle, ability.Id, efficacyType, type, tarUnitList, isUiOff, effectLabel);
            if (action != null)
            {
                BattleServer.Instance.ActionManagerServer.AddAction(action, false);
            }
        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// 表示を出さないアクションリストに追加
        /// </summary>
        private void AddAction(ServerUnitLabelDefine.SpEffectLabel effectLabel, Turn targetPlayer, CardHandle cardHandle, List<ServerUnitInfo> tarUnitList, Ability_ActionType type = Ability_ActionType.None)
        {
            // Hidden-UI variant: it always passes isUiOff true and uses the current m_Ability and
            // m_EfficacyType.
            ActionInfoUnitAbility action = CreateAction(GetPlayerId(targetPlayer), cardHandle, m_Ability.Id, m_EfficacyType, type, tarUnitList, true, effectLabel);
            if (action != null)
            {
                BattleServer.Instance.ActionManagerServer.AddAction(action, false);
            }
        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// 特定の効果を持っているか
        /// </summary>
        private bool HaveSpEffect(ServerUnitInfo unit, ServerUnitLabelDefine.SpEffectLabel label, out int outId)
        {
            // outId stays 0 whenever the method returns false.
            outId = 0;

            // 当該ターンに呼ばれた能力によって付与された場合
            if (unit.Turn != BattleServer.Instance.BattleInfo.ProgressInfo.Turn)
            {
                // Gives up without searching the unit's effects when the unit's Turn differs from
                // the battle's current progress turn.
                return false;
            }

            // When the label is found, reports the id of the ability that granted it through
            // outId.
            ServerBaseUnitSpEffect spEffect = unit.FindSpEffect(label);
            if (spEffect != null)
            {
                outId = spEffect.AbilityId;
                return true;
            }
            return false;
        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// 能力効果付与・解除
        /// </summary>
        private bool AddSpEffect(AblInfo ablInfo, ServerUnitLabelDefine.SpEffectLabel label, Ability_Efficacy efficacy, Ability_EffectSpan span, int[] param = null)
        {
            // Returns false without any change when there is no target.
            Turn i_Played = ablInfo.m_UsePlayer;
            if (TarUnitList.Count == 0)
            {
                return false;
            }

            // A check-only run reports true as soon as there is at least one target. It adds,
            // removes and queues nothing.
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0)
                {
                    return true;
                }
                return false;
            }

            // Called before any unit changes, ahead of the add or remove loop below.
            CheckNormalAction();

            {
                // Collects only the units that actually received the effect, so the packed effect
                // and the result cover just those.
                List<ServerUnitInfo> appliedList = new List<ServerUnitInfo>();
                foreach (ServerUnitInfo targetUnit in TarUnitList)
                {
                    // Null entries in the target list are skipped and count as neither applied nor
                    // failed.
                    if (targetUnit == null)
                    {
                        continue;
                    }

                    int effNo = -1;
                    // In condition mode the label is added. AddSpEffect returns a slot number that
                    // is zero or more on success and negative on failure.
                    if (m_IsAbilityCondition)
                    {
                        effNo = targetUnit.AddSpEffect(label, GetPlayerId(i_Played), ablInfo.m_UseCardHandle, m_Ability.Id, span, param);
                        if (effNo >= 0)
                        {
                            appliedList.Add(targetUnit);
                        }
                    }
                    else
                    {
                        // Outside condition mode, the same label is removed, matched by the same
                        // player id, using card and ability id. The result is not collected.
                        effNo = targetUnit.RemoveSpEffect(label, GetPlayerId(i_Played), ablInfo.m_UseCardHandle, m_Ability.Id);
                    }


                    // For field-effect abilities, a successful add or remove also records the full
                    // effect details on the unit under the same slot number. The
                    // m_IsAbilityCondition flag passed along tells the unit which of the two
                    // happened.
                    if (effNo >= 0 && m_Ability.FieldEfficacy != Ability_FieldEffectType.None)
                    {
                        // 能力効果情報を保持
                        targetUnit.AddSpEffect(i_Played, ablInfo.m_UseCardHandle, effNo, m_Ability, efficacy, span, m_IsSecond, m_IsAbilityCondition);
                    }

                }

                // Removal mode always returns false and queues no packed effect, even when units
                // were changed.
                if (m_IsAbilityCondition == false)
                {
                    return false;
                }

                // Returns true only when at least one unit took the effect. If every add failed,
                // the result is false.
                if (appliedList.Count > 0)
                {
                    AddPackSpEffect(appliedList, label);
                    return true;
                }
            }
            return false;

        }

        // -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-
        /// <summary>
        /// 能力上書き（名前、能力効果付与・解除）
        /// </summary>
        private bool OverWriteAbility(Turn targetPlayer, int effNo, CardHandle cardHandle, ServerUnitLabelDefine.SpEffectLabel label, Ability_EffectSpan span, int[] param = null)
        {
            // Returns false without change when there is no target.
            if (TarUnitList.Count == 0)
            {
                return false;
            }

            // A check-only run reports true whenever there is a target and overwrites nothing.
            if (m_IsCheckOnly)
            {
                if (TarUnitList.Count > 0)
                {
                    return true;
                }
                return false;
            }

            // Overwrites the same slot effNo on every non-null target. It uses the given player
            // and card, plus the current ability id, span and parameters.
            foreach (ServerUnitInfo targetUnit in TarUnitList)
            {
                if (targetUnit == null)
                {
                    continue;
                }

                targetUnit.OverWriteSpEffect(effNo, label, GetPlayerId(targetPlayer), cardHandle, m_Ability.Id, span, param);
            }

            // Outside condition mode, the units are still overwritten above, but no action is
            // queued and the result is false.
            if (m_IsAbilityCondition == false)
            {
                return false;
            }

            // Queues a hidden-UI action labelled with the overwritten label for the whole
            // TarUnitList.
            ActionInfoUnitAbility action = CreateAction(GetPlayerId(targetPlayer), cardHandle, m_Ability.Id, m_EfficacyType, Ability_ActionType.None, TarUnitList, true, label);
            if (action != null)
            {
                BattleServer.Instance.ActionManagerServer.AddAction(action, false);
                // Returns true only when the action was built and queued.
                return true;
            }
            // Returned when actions are off; the overwrites made above stay in place.
            return false;
        }
    }
}
