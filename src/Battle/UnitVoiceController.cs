/*
 * Holds one unit's voice cues and keeps its cue sheet loaded only while a voice plays.
 * OnInitialize registers the cues the sheet actually contains, then unloads the sheet and
 * deactivates the object. PlayToCheck reloads the sheet and reactivates the object, counting each
 * play it starts. OnVoiceEnd unloads again once that count drops to zero. Static helpers turn a
 * card ability into the matching cue through its position among the card's abilities.
 */
using UnityEngine;
using Alralin.Modules.Data.interfaces;

namespace Battle
{
    /// <summary>
    /// ユニットボイスコントローラー
    /// </summary>
    public class UnitVoiceController : VoiceManager<UnitVoiceController.CueId>
    {
        /// <summary>
        /// Layout is kAttack at 0, then three cues per ability (base, invoke, hit), so kAbility01 +
        /// 3 × n addresses ability n.
        /// </summary>
        public enum CueId
        {
            kAttack = 0,
            kAbility01,
            kAbility01_invoke,
            kAbility01_hit,
            kAbility02,
            kAbility02_invoke,
            kAbility02_hit,
            kAbility03,
            kAbility03_invoke,
            kAbility03_hit,

            Num,
        }

        /// <summary>
        /// Stride between ability sets. For example, index 1 gives kAbility01_hit (3) + 3 = 6,
        /// which is kAbility02_hit.
        /// </summary>
        public static int CueAbilitySetNum = 3;

        /// <summary>
        /// Indexed by CueId value, so the order must match the enum exactly and hold Num (10)
        /// entries.
        /// </summary>
        private static readonly string[] VoiceName = {
            "kAttack",
            "kAbility01", "kAbility01_invoke", "kAbility01_hit",
            "kAbility02", "kAbility02_invoke", "kAbility02_hit",
            "kAbility03", "kAbility03_invoke", "kAbility03_hit"
        };
        public static string GetCueLabelName(CueId cue)
        {
            return VoiceName[(int)cue];
        }

        private CriAtomCueSheet m_CueSheet;
        public void SetCueSheet(CriAtomCueSheet value) { m_CueSheet = value; }
        /// <summary>
        /// Requires SetCueSheet to be called before Init, since OnInitialize reads this name.
        /// </summary>
        public string CueSheetName{get{return m_CueSheet.name;}}

        protected override void OnInitialize()
        {
            System.Action<CueId, string> register = (CueId id, string cueName) =>
            {
                AddCueID(id, CueSheetName, cueName);
            };

            // 存在チェックできるように有効にする
            foreach (Transform soundTransform in transform) {
                soundTransform.gameObject.SetActive(true);
            }

            // Only cues present in the loaded acb are registered, so CueExists is later false for
            // cues the sheet lacks.
            for (int i = 0; i < (int)CueId.Num; ++i) {
	            if(m_CueSheet.acb != null && m_CueSheet.acb.Exists(VoiceName[i])){
	                register((CueId)i, VoiceName[i]);
	            }
	        }

            // Unloading happens after registration; the cue keys stay in the base class maps and
            // PlayToCheck reloads the sheet when needed.
            CriAtomWrapper.RemoveCueSheet(m_CueSheet.name);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Number of plays started and not yet ended, used to decide when to unload.
        /// </summary>
        private int m_PlayCount;
        public void PlayToCheck(CueId cue)
        {
            if (CueExists(cue)) {
                gameObject.SetActive(true);
                // The sheet is re-added from its stored acb/awb files before each play. The
                // counter rises only if that succeeds.
                if (CriAtom.AddCueSheet(m_CueSheet.name, m_CueSheet.acbFile, m_CueSheet.awbFile, General.SoundBindManager.Instance.BinderInfo.binder)!= null) {
                    m_PlayCount++;
                    this.PlayIfStop(cue, OnVoiceEnd);
                }
            }
        }

        private void OnVoiceEnd()
        {
            // When the last pending voice ends, the count is clamped at zero and the object is
            // deactivated before the sheet is removed.
            m_PlayCount--;
            if (m_PlayCount <= 0) {
                m_PlayCount = 0;
                gameObject.SetActive(false);
                CriAtomWrapper.RemoveCueSheet(m_CueSheet.name);
            }
        }

        public bool IsExistCue(CueId cue)
        {
            return CueExists(cue);
        }

        /// <summary>
        /// Walks the card's abilities in order and bumps the index each time the display name
        /// changes. For names A, A, B, asking for B returns 1 and asking for A returns 0. An
        /// unmatched name returns -1.
        /// </summary>
        private static int GetAbilityVoiceIndexByDispName(ICard card, AbilityInfo ability)
        {
            int  abilityVoiceIndex = 0;
            string chainName = string.Empty;
            for(int i = 0;i < card.Abilities.Count;i++)
            {
                // Ability ids are stored as strings; int.Parse throws FormatException on a
                // non-numeric entry.
                AbilityInfo placementAbility = AbilityManager.Instance.GetAbilityById(int.Parse(card.Abilities[i]));

                if (ability.DispName == placementAbility.DispName)
                {
                    // 能力名が一致した時、能力ボイスの種類を返す
                    return abilityVoiceIndex;
                }

                if(chainName != placementAbility.DispName)
                {
                    chainName = placementAbility.DispName;
                    abilityVoiceIndex++;
                }
            }

            return -1;
        }

        public static void PlayVoiceAttack(UnitVoiceController voiceController)
        {
            if (voiceController != null) {
                voiceController.PlayToCheck(CueId.kAttack);
            }           
        }

        public static void PlayVoiceAbilityHit(UnitVoiceController voiceController, ICard card, AbilityInfo ability)
        {
            if(voiceController != null) {
                int abilityIndex = GetAbilityVoiceIndexByDispName(card, ability);

                if(abilityIndex != -1) {
                    // With index 3 or more the computed cue was never registered, so PlayToCheck
                    // does nothing.
                    voiceController.PlayToCheck(CueId.kAbility01_hit + CueAbilitySetNum * abilityIndex);
                }
            }
        }

        public static void PlayVoiceAbilityInvoke(UnitVoiceController voiceController, ICard card, AbilityInfo ability)
        {
            if (voiceController != null) {
                int abilityIndex = GetAbilityVoiceIndexByDispName(card, ability);

                if (abilityIndex != -1) {
                    // The base cue and the invoke cue are requested separately; each successful
                    // start adds to the play count.
                    voiceController.PlayToCheck(CueId.kAbility01 + CueAbilitySetNum * abilityIndex);
                    voiceController.PlayToCheck(CueId.kAbility01_invoke + CueAbilitySetNum * abilityIndex);
                }
            }
        }
    }
}
