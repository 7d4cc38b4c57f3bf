/*
 * Creates or reuses a character voice player for one cue sheet and maps each CueId to a cue of the
 * same name. Create first looks for a live manager whose CueSheetName matches a sheet CriAtom
 * already holds. Otherwise it registers the .acb/.awb pair, instantiates the voice prefab under
 * the battle voice generator object and stores the sheet name. It then calls Init, which collects
 * the child CriAtomSource components before OnInitialize registers the cue table. Every failed
 * step returns null.
 */
using UnityEngine;
using UniRx;
using Alralin;
using General;

namespace Battle {
    /// <summary>
    /// キャラクターボイス管理
    /// </summary>
    public class CharaVoiceManager : VoiceManager<CharaVoiceManager.CueId> {
        /// <summary>
        /// Twenty cue keys; Num equals that count (20) and is never registered itself.
        /// </summary>
        public enum CueId {
            // ターン開始時
            kTurnStart,

            // ターン開始時(有利)
            kAdvantagedTurnStart,

            // ターン開始時(不利)
            kDisadvantagedTurnStart,

            // 制限時間経過(3分)
            kTimeElapsed,

            // 戦術介入カード発動
            kTacticsInterceptPlay,

            // 割り込みカード発動
            kInterceptPlay,

            // トリガー発動
            kTriggerPlay,

            // 連続効果カード発動
            kContinuousCardPlay,

            // ジョーカー
            // ジョーカーカード引く
            kJokerDraw,
            // ジョーカー発動
            kJokerPlay,

            // ユニットを出す
            kUnitPlay,

            // 進化ユニットを進化させる
            kUnitEvolvePlay,
            // 撤退させる
            kUnitWithdrawal,
            // 対象に選択した時
            kUnitDestroy,

            // 破壊(相手が発動したとき)
            kUnitDestroyed,

            // オーバークロック（リミットブレイク）
            kOverClock,

            // リバースダメージ
            kIndirectionLifeDamage,

            // ライフダメージ
            kLifeDamage,

            // 超絶ピンチ成功
            kGiantKilling,

            // 超絶ピンチ失敗
            kLose,

            Num,
        }

        /// <summary>
        /// Set by Create before Init, because OnInitialize builds its lookup keys from this name.
        /// </summary>
        private string m_CueSheetName;
        public string CueSheetName { get { return m_CueSheetName; } }

        private static readonly string Extension_Acb = ".acb";
        private static readonly string Extension_Awb = ".awb";

        public static CharaVoiceManager Create(string cueSheetName)
        {
            // A sheet known to CriAtom but with no matching manager in the scene falls through and
            // is registered again below.
            if (CriAtom.GetCueSheet(cueSheetName) != null) {
                // すでにキューシートが登録されていた場合、それを返す
                var charaVoices = FindObjectsOfType<CharaVoiceManager>();
                for (int i = 0, count = charaVoices.Length; i < count; i++) {
                    if (charaVoices[i].CueSheetName == cueSheetName)
                        return charaVoices[i];
                }
            }

            // Without sound data no sheet is loaded and the caller gets null.
            if (false == SoundBindManager.IsSoundDataExist()) {
                return null;
            }

            // The .acb and .awb file names are the sheet name plus the fixed extensions, e.g. "X"
            // gives "X.acb" and "X.awb".
            CriAtomCueSheet cueSheet = CriAtomWrapper.AddCueSheet(cueSheetName, cueSheetName + Extension_Acb, cueSheetName + Extension_Awb, SoundBindManager.Instance.BinderInfo);
            if (cueSheet == null)
                return null;

            // The voice prefab is instantiated as a child of the CharaVoiceGenerator battle
            // object, so every character voice sits under the same parent.
            var gameObject = UnityEx.CreateAddChild(BattleObjects.Get(EObject.CharaVoiceGenerator), ResourceManager<BattleResource.ERes, GameObject>.Get(BattleResource.ERes.Sound_CharaVoice));
            if (gameObject == null)
                return null;

            // The prefab must carry this component; otherwise the freshly registered sheet stays
            // loaded while null is returned.
            var controller = gameObject.GetComponent<CharaVoiceManager>();
            if (controller == null)
                return null;

            // This assignment must come before Init, since OnInitialize reads m_CueSheetName for
            // every registration.
            controller.m_CueSheetName = cueSheetName;
            controller.Init(cueSheetName);

            return controller;
        }

        protected override void OnInitialize()
        {
            // The key built here from the sheet name and cue name must equal the key Init built
            // from a child source's cueSheet and cueName. Otherwise Play cannot find the source.
            System.Action<CueId, string> register = (CueId id, string cueName) =>
            {
                AddCueID(id, m_CueSheetName, cueName);
            };

            // 存在チェックできるように有効にする
            foreach (Transform soundTransform in transform) {
                soundTransform.gameObject.SetActive(true);
            }

            // AddCueID uses Dictionary.Add, so running OnInitialize twice on one instance throws
            // on the first duplicate key.
            register(CueId.kTurnStart, "kTurnStart");
            register(CueId.kAdvantagedTurnStart, "kAdvantagedTurnStart");
            register(CueId.kDisadvantagedTurnStart, "kDisadvantagedTurnStart");
            register(CueId.kTimeElapsed, "kTimeElapsed");
            register(CueId.kTacticsInterceptPlay, "kTacticsInterceptPlay");
            register(CueId.kInterceptPlay, "kInterceptPlay");
            register(CueId.kTriggerPlay, "kTriggerPlay");
            register(CueId.kContinuousCardPlay, "kContinuousCardPlay");
            register(CueId.kJokerDraw, "kJokerDraw");
            register(CueId.kJokerPlay, "kJokerPlay");
            register(CueId.kUnitPlay, "kUnitPlay");
            register(CueId.kUnitEvolvePlay, "kUnitEvolvePlay");
            register(CueId.kUnitWithdrawal, "kUnitWithdrawal");
            register(CueId.kUnitDestroy, "kUnitDestroy");
            register(CueId.kUnitDestroyed, "kUnitDestroyed");
            register(CueId.kOverClock, "kOverClock");
            register(CueId.kIndirectionLifeDamage, "kIndirectionLifeDamage");
            register(CueId.kLifeDamage, "kLifeDamage");
            register(CueId.kGiantKilling, "kGiantKilling");
            register(CueId.kLose, "kLose");
        }
    }
}
