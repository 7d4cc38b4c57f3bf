/*
 * Maps each battle resource key to a pair of strings, an asset path and an object name, and loads
 * most of them as GameObjects when the battle resources are initialized. OnInitialize first hands
 * the Path table to the ResourceManager base through SetPath, so that the Load calls after it can
 * resolve each key. It then walks the enum from zero up to Num and skips the keys in
 * m_NotInitLoadList: the result boards, the win and lose effects, and the tutorial, replay and
 * debug controllers. It loads the rest one after another, and each load finishes before the next
 * begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace Battle
{
    //===================================================================
    //!	戦闘リソースクラス
    //===================================================================
    public class BattleResource : ResourceManager<BattleResource.ERes, GameObject>
    {
        //===================================================================
        //! 列挙型
        //===================================================================
        public enum ERes
        {
            // Effect.
            Effect_DriveLanding,                    //!< ドライブ着地エフェクト
            /// <summary>
            /// Effect_Drive uses the asset ending in _01 in the same Effect folder whose _00 asset
            /// serves Effect_DriveLanding, and both are loaded at initialization.
            /// </summary>
            Effect_Drive,                           //!< ドライブエフェクト
            Effect_Evolve,                          //!< 進化エフェクト
            /// <summary>
            /// Effect_LevelUp and Effect_OverClock are likewise the _00 and _01 assets of one name
            /// stem in the Path table.
            /// </summary>
            Effect_LevelUp,                         //!< レベルアップエフェクト
            Effect_OverClock,                       //!< オーバークロックエフェクト
            Effect_Dead,                            //!< 死亡エフェクト
            Effect_Pullout,                         //!< 引き抜きエフェクト
            Effect_Ability,                         //!< 能力発動エフェクト
            /// <summary>
            /// Effect_FloatAbility points at the "vr" variant of the asset stem that Effect_Ability
            /// uses in its "comon" variant.
            /// </summary>
            Effect_FloatAbility,                    //!< フロートテキストの効果発動時エフェクト
            Effect_StatusUp,                        //!< テキストステータスアップエフェクト
            Effect_StatusDown,                      //!< テキストステータスダウンエフェクト
            /// <summary>
            /// This key is listed with the effects and stored in the Effect folder, but it resolves
            /// to a MoveEffectController prefab rather than to a visual effect asset.
            /// </summary>
            Effect_MoveEffectCtrl,                  //!< カード移動コントローラー
            Effect_SpTrample,                       //!< 特殊効果：貫通エフェクト
            Effect_SpUnBlockable,                   //!< 特殊効果：防御不能エフェクト
            /// <summary>
            /// Effect_SpNoTurnstartActiveRefresh and Effect_SpForceBlock both resolve to the same
            /// path and object name as Effect_StatusDown, so the three keys get the same prefab.
            /// Giving one of them its own look means changing only its Path entry.
            /// </summary>
            Effect_SpNoTurnstartActiveRefresh,      //!< 特殊効果：スタートフェイズにリフレッシュしないエフェクト
            Effect_SpForceBlock,                    //!< 特殊効果：強制ブロックエフェクト
            Effect_SpSpeedMove,                     //!< 特殊効果：高速移動エフェクト
            /// <summary>
            /// Effect_SpFortitude is the last Effect key, and every member of this group is loaded
            /// at initialization because none of them appears in m_NotInitLoadList.
            /// </summary>
            Effect_SpFortitude,                     //!< 特殊効果：狂戦士エフェクト

            // UIEffect.
            UIEffect_CardDraw,                      //!< カードドローエフェクト
            /// <summary>
            /// The UIEffect keys all resolve to prefabs under Prefabs/Battle/UI, and like the
            /// Effect keys they are all loaded at initialization.
            /// </summary>
            UIEffect_JokerDraw,                     //!< ジョーカードローエフェクト
            UIEffect_HandBreak,                     //!< 手札破棄エフェクト
            UIEffect_CpGet,                         //!< CP獲得エフェクト
            UIEffect_CpUse,                         //!< CP消費エフェクト
            /// <summary>
            /// The Large variants of CP gain and CP use map to the Zoom versions of the prefabs
            /// used by UIEffect_CpGet and UIEffect_CpUse.
            /// </summary>
            UIEffect_CpGetLarge,                    //!< CP獲得エフェクト（大）
            UIEffect_CpUseLarge,                    //!< CP消費エフェクト（大）
            /// <summary>
            /// LP damage maps to the Small life-damage prefab; no key in this enum selects a larger
            /// damage variant.
            /// </summary>
            UIEffect_LPDamage,                      //!< LPダメージエフェクト
            UIEffect_LPCure,                        //!< LP回復エフェクト
            UIEffect_SetTrigger,                    //!< トリガーセットエフェクト
            UIEffect_UseTrigger,                    //!< トリガー使用エフェクト
            /// <summary>
            /// The two cost-down keys carry the same description, and only the Path table tells
            /// them apart. SetCostDown maps to the _Reduce version of the trigger-set prefab, and
            /// UseCostDown maps to the _Reduce version of the trigger-use prefab.
            /// </summary>
            UIEffect_SetCostDown,                   //!< トリガーコスト軽減エフェクト
            UIEffect_UseCostDown,                   //!< トリガーコスト軽減エフェクト
            /// <summary>
            /// The opponent's trigger set has its own _Opponent prefab. Breaking a trigger uses
            /// separate _Self and _Opponent prefabs, depending on whose trigger breaks.
            /// </summary>
            UIEffect_SetTriggerOpponent,            //!< 相手トリガーセットエフェクト
            UIEffect_BreakTriggerSelf,              //!< 自身のトリガーをブレイクされた時のエフェクト
            UIEffect_BreakTriggerOpponent,          //!< 相手のトリガーをブレイクした時のエフェクト
            UIEffect_ExclusionLibrary,              //!< デッキからライブラリへ送られるエフェクト
            UIEffect_PlayerLoser,                   //!< プレイヤーのセキュリティにカードが無くなった時のエフェクト

            // UI.
            UI_Character,                           //!< キャラUI
            UI_BPInfo,                              //!< キャラクター削除情報UI
            /// <summary>
            /// UI_Card_Foil and the three gold keys after it are the only keys whose paths start
            /// with Resources/Prefabs/General/Card instead of Prefabs/Battle. They point at card
            /// attach effects that live outside the battle folders.
            /// </summary>
            UI_Card_Foil,                           //!< カードUI用：ホロ
            UI_Card_GoldUnit,                       //!< カードUI用：ゴールド（ユニット用）
            UI_Card_GoldTrigger,                    //!< カードUI用：ゴールド（トリガー用）
            UI_Card_GoldIntercept,                  //!< カードUI用：ゴールド（インターセプト用）
            UI_CardCursor,                          //!< カードカーソルUI
            /// <summary>
            /// The trigger zone icon, the trigger zone and the library icon cursors map to
            /// effect_Focus prefabs named for the trigger button, the trigger zone and the discard
            /// button. UI_OverrideTarget uses effect_FocusCard.
            /// </summary>
            UI_TriggerZoneCursor,                   //!< トリガーゾーンアイコンカーソルUI
            UI_TriggerZoneAreaCursor,               //!< トリガーゾーンカーソルUI
            UI_CemeteryCursor,                      //!< ライブラリアイコンカーソルUI
            UI_EvolveCursor,                        //!< 進化先カードカーソルUI
            UI_OverrideTarget,                      //!< 上書き対象を囲うUI
            /// <summary>
            /// UI_DriveArea and UI_DriveAreaMax resolve to the DriveArea and MaxUnitAdded prefabs,
            /// and both are loaded at initialization.
            /// </summary>
            UI_DriveArea,                           //!< ドライブエリアのUI
            UI_DriveAreaMax,                        //!< ユニット追加不可能のマーカーエフェクト
            /// <summary>
            /// Every key from UI_ResultKO through UI_BattleLose is in m_NotInitLoadList, so
            /// OnInitialize does not load these six. The result boards map to Board_ prefabs, and
            /// the win and lose keys map to effect_BattleWin and effect_BattleLose.
            /// </summary>
            UI_ResultKO,                            //!< 準備完了時のKO表示UI
            UI_ResultRoundLimit,                    //!< 準備完了時のラウンド上限表示UI
            UI_ResultSurrender,                     //!< 準備完了時の降参表示UI
            UI_ResultDoubleKO,                      //!< 準備完了時のダブルKO表示UI
            UI_BattleWin,                           //!< 戦闘勝利時エフェクト
            UI_BattleLose,                          //!< 戦闘敗北時エフェクト

            // Unit.
            Unit_Foil,                              //!< ホロユニット

            // Sound.
            Sound_CharaVoice,                       //!< チャラクターボイスオブジェクト
            /// <summary>
            /// Both voice keys resolve to prefabs named CharaVoice and UnitVoice, and both are
            /// loaded at initialization.
            /// </summary>
            Sound_UnitVoice,                        //!< ユニットボイスオブジェクト

            // 特殊.
            TutorialCtrl,                           //!< チュートリアル用コントローラー
            /// <summary>
            /// TutorialCtrl and ReplayCtrl are both in m_NotInitLoadList, as is Debug_Command
            /// below, so OnInitialize loads none of these three controller prefabs.
            /// </summary>
            ReplayCtrl,                             //!< リプレイ用コントローラー

            // デバッグ.
            Debug_Command,                          //!< デバッグ
            
            /// <summary>
            /// Num is not a resource but the count of the keys above it. With default numbering the
            /// members run from 0 to Num minus 1, and OnInitialize relies on this when it casts
            /// each integer below Num back to ERes. A new key goes before Num, with its asset path
            /// and name added to the Path table. Unless the key is added to m_NotInitLoadList, it
            /// is loaded at initialization.
            /// </summary>
            Num,
        };




        //===================================================================
        //! 宣言
        //===================================================================
        // リソースパス.
        private static readonly Dictionary<ERes, string[]> Path = new Dictionary<ERes, string[]>()
	    {
            // Effect.
            { ERes.Effect_DriveLanding, new string[] { "Prefabs/Battle/Effect/kdm_eff_summon_comon_00.prefab.asset", "kdm_eff_summon_comon_00"} },
            { ERes.Effect_Drive, new string[] { "Prefabs/Battle/Effect/kdm_eff_summon_comon_01.prefab.asset", "kdm_eff_summon_comon_01" } },
            { ERes.Effect_Evolve, new string[] { "Prefabs/Battle/Effect/kdm_eff_evolution_comon_00.prefab.asset", "kdm_eff_evolution_comon_00" } },
            { ERes.Effect_LevelUp, new string[] { "Prefabs/Battle/Effect/kdm_eff_Lv_comon_00.prefab.asset", "kdm_eff_Lv_comon_00" } },
            { ERes.Effect_OverClock, new string[] { "Prefabs/Battle/Effect/kdm_eff_Lv_comon_01.prefab.asset", "kdm_eff_Lv_comon_01" } },
            { ERes.Effect_Dead, new string[] { "Prefabs/Battle/Effect/kdm_eff_ded_comon_00.prefab.asset", "kdm_eff_ded_comon_00" } },
            { ERes.Effect_Pullout, new string[] { "Prefabs/Battle/Effect/kdm_eff_pullout_comon_00.prefab.asset", "kdm_eff_pullout_comon_00" } },
            { ERes.Effect_Ability, new string[] { "Prefabs/Battle/Effect/kdm_eff_effectmotion_comon_00.prefab.asset", "kdm_eff_effectmotion_comon_00" } },
            { ERes.Effect_FloatAbility, new string[] { "Prefabs/Battle/Effect/kdm_eff_effectmotion_vr_00.prefab.asset", "kdm_eff_effectmotion_vr_00" } },
            { ERes.Effect_StatusUp, new string[] { "Prefabs/Battle/Effect/kdm_eff_statusup_comon_00.prefab.asset", "kdm_eff_statusup_comon_00" } },
            { ERes.Effect_StatusDown, new string[] { "Prefabs/Battle/Effect/kdm_eff_statusdown_comon_00.prefab.asset", "kdm_eff_statusdown_comon_00" } },
            { ERes.Effect_MoveEffectCtrl, new string[] { "Prefabs/Battle/Effect/MoveEffectController.prefab.asset", "MoveEffectController" } },
            { ERes.Effect_SpTrample, new string[] { "Prefabs/Battle/Effect/kdm_eff_penetration_comon_00.prefab.asset", "kdm_eff_penetration_comon_00" } },
            { ERes.Effect_SpUnBlockable, new string[] { "Prefabs/Battle/Effect/kdm_eff_dimension_comon_00.prefab.asset", "kdm_eff_dimension_comon_00" } },
            { ERes.Effect_SpNoTurnstartActiveRefresh, new string[] { "Prefabs/Battle/Effect/kdm_eff_statusdown_comon_00.prefab.asset", "kdm_eff_statusdown_comon_00" } },
            { ERes.Effect_SpForceBlock, new string[] { "Prefabs/Battle/Effect/kdm_eff_statusdown_comon_00.prefab.asset", "kdm_eff_statusdown_comon_00" } },
            { ERes.Effect_SpSpeedMove, new string[] { "Prefabs/Battle/Effect/kdm_eff_speedmove_comon_00.prefab.asset", "kdm_eff_speedmove_comon_00" } },
            { ERes.Effect_SpFortitude, new string[] { "Prefabs/Battle/Effect/kdm_eff_behavior_comon_00.prefab.asset", "kdm_eff_behavior_comon_00" } },

            // UIEffect.
            { ERes.UIEffect_CardDraw, new string[] { "Prefabs/Battle/UI/effect_GetCard.prefab.asset", "effect_GetCard" } },
            { ERes.UIEffect_JokerDraw, new string[] { "Prefabs/Battle/UI/effect_JokerDraw.prefab.asset", "effect_JokerDraw" } },
            { ERes.UIEffect_HandBreak, new string[] { "Prefabs/Battle/UI/effect_CardBreak.prefab.asset", "effect_CardBreak" } },
            { ERes.UIEffect_CpGet, new string[] { "Prefabs/Battle/UI/effect_GetCP.prefab.asset", "effect_GetCP" } },
            { ERes.UIEffect_CpUse, new string[] { "Prefabs/Battle/UI/effect_UseCP.prefab.asset", "effect_UseCP" } },
            { ERes.UIEffect_CpGetLarge, new string[] { "Prefabs/Battle/UI/effect_GetCPZoom.prefab.asset", "effect_GetCPZoom" } },
            { ERes.UIEffect_CpUseLarge, new string[] { "Prefabs/Battle/UI/effect_UseCPZoom.prefab.asset", "effect_UseCPZoom" } },
            { ERes.UIEffect_LPDamage, new string[] { "Prefabs/Battle/UI/effect_LifeDamage_Small.prefab.asset", "effect_LifeDamage_Small" } },
            { ERes.UIEffect_LPCure, new string[] { "Prefabs/Battle/UI/effect_LifeCure.prefab.asset", "effect_LifeCure" } },
            { ERes.UIEffect_SetTrigger, new string[] { "Prefabs/Battle/UI/effect_TriggerSet.prefab.asset", "effect_TriggerSet" } },
            { ERes.UIEffect_UseTrigger, new string[] { "Prefabs/Battle/UI/effect_TriggerUse.prefab.asset", "effect_TriggerUse" } },
            { ERes.UIEffect_SetCostDown, new string[] { "Prefabs/Battle/UI/effect_TriggerSet_Reduce.prefab.asset", "effect_TriggerSet_Reduce" } },
            { ERes.UIEffect_UseCostDown, new string[] { "Prefabs/Battle/UI/effect_TriggerUse_Reduce.prefab.asset", "effect_TriggerUse_Reduce" } },
            { ERes.UIEffect_SetTriggerOpponent, new string[] { "Prefabs/Battle/UI/effect_TriggerSet_Opponent.prefab.asset", "effect_TriggerSet_Opponent" } },
            { ERes.UIEffect_BreakTriggerSelf, new string[] { "Prefabs/Battle/UI/effect_TriggerBreak_Self.prefab.asset", "effect_TriggerBreak_Self" } },
            { ERes.UIEffect_BreakTriggerOpponent, new string[] { "Prefabs/Battle/UI/effect_TriggerBreak_Opponent.prefab.asset", "effect_TriggerBreak_Opponent" } },
            { ERes.UIEffect_ExclusionLibrary, new string[] { "Prefabs/Battle/UI/effect_CardDeleted_Deck.prefab.asset", "effect_CardDeleted_Deck" } },
            { ERes.UIEffect_PlayerLoser, new string[] { "Prefabs/Battle/UI/effect_LoserBreak.prefab.asset", "effect_LoserBreak" } },

            // UI.
            { ERes.UI_Character, new string[] { "Prefabs/Battle/Character/CharacterUI.prefab.asset", "CharacterUI" } },
            { ERes.UI_BPInfo, new string[] { "Prefabs/Battle/UI/BPInfo.prefab.asset", "BPInfo" } },
            { ERes.UI_Card_Foil, new string[] { "Resources/Prefabs/General/Card/Effect/CardAttachEffect_Foil.prefab.asset", "CardAttachEffect_Foil" } },
            { ERes.UI_Card_GoldUnit, new string[] { "Resources/Prefabs/General/Card/Effect/CardAttachEffect_Gold_unit.prefab.asset", "CardAttachEffect_Gold_unit" } },
            { ERes.UI_Card_GoldTrigger, new string[] { "Resources/Prefabs/General/Card/Effect/CardAttachEffect_Gold_Trigger.prefab.asset", "CardAttachEffect_Gold_Trigger" } },
            { ERes.UI_Card_GoldIntercept, new string[] { "Resources/Prefabs/General/Card/Effect/CardAttachEffect_Gold_Intercept.prefab.asset", "CardAttachEffect_Gold_Intercept" } },
            { ERes.UI_CardCursor, new string[] { "Prefabs/Battle/UI/CardCursor.prefab.asset", "CardCursor" } },
            { ERes.UI_TriggerZoneCursor, new string[] { "Prefabs/Battle/UI/effect_FocusTriggerButton.prefab.asset", "effect_FocusTriggerButton" } },
            { ERes.UI_TriggerZoneAreaCursor, new string[] { "Prefabs/Battle/UI/effect_FocusTriggerZone.prefab.asset", "effect_FocusTriggerZone" } },
            { ERes.UI_CemeteryCursor, new string[] { "Prefabs/Battle/UI/effect_FocusDiscardButton.prefab.asset", "effect_FocusDiscardButton" } },
            { ERes.UI_EvolveCursor, new string[] { "Prefabs/Battle/UI/EvolveCursor.prefab.asset", "EvolveCursor" } },
            { ERes.UI_OverrideTarget, new string[] { "Prefabs/Battle/UI/effect_FocusCard.prefab.asset", "effect_FocusCard" } },
            { ERes.UI_DriveArea, new string[] { "Prefabs/Battle/UI/DriveArea.prefab.asset", "DriveArea" } },
            { ERes.UI_DriveAreaMax, new string[] { "Prefabs/Battle/UI/MaxUnitAdded.prefab.asset", "MaxUnitAdded" } },
            { ERes.UI_ResultKO, new string[] { "Prefabs/Battle/UI/Board_KO.prefab.asset", "Board_KO" } },
            { ERes.UI_ResultRoundLimit, new string[] { "Prefabs/Battle/UI/Board_RoundLimit.prefab.asset", "Board_RoundLimit" } },
            { ERes.UI_ResultSurrender, new string[] { "Prefabs/Battle/UI/Board_Surrender.prefab.asset", "Board_Surrender" } },
            { ERes.UI_ResultDoubleKO, new string[] { "Prefabs/Battle/UI/Board_DoubleKO.prefab.asset", "Board_DoubleKO" } },
            { ERes.UI_BattleWin, new string[] { "Prefabs/Battle/UI/effect_BattleWin.prefab.asset", "effect_BattleWin" } },
            { ERes.UI_BattleLose, new string[] { "Prefabs/Battle/UI/effect_BattleLose.prefab.asset", "effect_BattleLose" } },

            // Unit.
            { ERes.Unit_Foil, new string[] { "Prefabs/Battle/Unit/Unit_Foil.prefab.asset", "Unit_Foil" } },

            // Sound.
            { ERes.Sound_CharaVoice, new string[] { "Prefabs/Battle/Character/CharaVoice.prefab.asset", "CharaVoice" } },
            { ERes.Sound_UnitVoice, new string[] { "Prefabs/Battle/Unit/UnitVoice.prefab.asset", "UnitVoice" } },

            // 特殊.
            { ERes.TutorialCtrl, new string[] { "Prefabs/Battle/Tutorial/TutorialObjects.prefab.asset", "TutorialObjects" } },
            { ERes.ReplayCtrl, new string[] { "Prefabs/Battle/UI_Replay/LayerReplay.prefab.asset", "LayerReplay" } },

            // デバッグ.
            { ERes.Debug_Command , new string[] { "Prefabs/Battle/BattleDebug/DebugCommand.prefab.asset", "DebugCommand" } },
	    };

        // 初期化時にロードしないファイル.
        private static List<ERes> m_NotInitLoadList = new List<ERes>() 
        {
            ERes.UI_ResultKO,
            ERes.UI_ResultRoundLimit,
            ERes.UI_ResultSurrender,
            ERes.UI_ResultDoubleKO,
            ERes.UI_BattleWin,
            ERes.UI_BattleLose,
            ERes.TutorialCtrl,
            ERes.ReplayCtrl,
            ERes.Debug_Command
        };




        //===================================================================
        //! 動作
        //===================================================================
        protected override IEnumerator OnInitialize()
        {
            // パス設定.
            SetPath(Path);

            // リソースロード.
            List<ERes> loadList = new List<ERes>();
            // Takes the key count from the Num sentinel, which is 62 with the keys above.
            // Subtracting the nine excluded keys leaves 53 loads.
            int resNum = (int)ERes.Num;
            // Every integer from 0 to Num minus 1 is tried in turn, so the loads follow
            // declaration order.
            for (int i = 0; i < resNum; i++)
            {
                // The cast is valid only because the enum uses default consecutive numbering. An
                // explicit value on any member would make this loop produce values that no key
                // has.
                ERes type = (ERes)i;
                // Contains does a linear scan of the nine excluded keys, and a key on that list,
                // such as UI_ResultKO, is left out of the load list.
                if (!m_NotInitLoadList.Contains(type))
                {
                    loadList.Add(type);
                }
            }

            // The load list is built in full before any load starts, so the exclusion check never
            // runs in the middle of loading.
            int len = loadList.Count;
            for (int i = 0; i < len; i++)
            {
                // Loads run strictly in sequence. Each yield waits, through UniRx
                // StartAsCoroutine, until that key's Load observable completes before the next key
                // starts, so with 53 keys initialization takes the sum of their load times.
                yield return Load(loadList[i]).StartAsCoroutine();
            }

            // Ends the coroutine once the last queued load has completed, which marks
            // initialization as finished for whatever is iterating it.
            yield break;
        }
    }
}
