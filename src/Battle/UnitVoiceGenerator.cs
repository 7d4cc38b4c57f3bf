/*
 * Loads voice cue sheets for unit cards and caches one UnitVoiceController per sheet name. Init
 * reads a text list of sheet names that exist. Load preloads a deck's sheets for Monster,
 * EvoMonster and Virus cards, preferring the foil sheet for foil art. Create hands a unit a cached
 * controller or builds one. CreateWWW stores null for names it cannot load, so each name is
 * attempted at most once and callers must check ContainsKey first.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Types;
using General;

namespace Battle
{
    /// <summary>
    /// ユニットボイスジェネレーター
    /// </summary>
    public class UnitVoiceGenerator : SingletonMonoBehaviour<UnitVoiceGenerator>
    {
        /// <summary>
        /// Text resource holding one existing sheet name per line.
        /// </summary>
        private static readonly string ResPath_VoiceList = "Texts/UnitVoiceList";
        private static readonly string BankName = "BANK_UNIT_";
        private static readonly string BankFoilName = "_HOLO";

        private GameObject m_VoicePrefab;
        private void LoadExistList()
        {
            TextAsset t = UnityEx.ResourcesLoad<TextAsset>(ResPath_VoiceList);
            // Splitting on both '\r' and '\n' turns each CRLF into an empty entry, which is added
            // to the set as well.
            char[] separator = new char[] { '\r', '\n' };
            string[] voices = t.text.Split(separator);
            for (int i = 0; i < voices.Length; i++) {
                m_ExistVoiceList.Add(voices[i]);
            }
        }

        /// <summary>
        /// The prefab is fetched from the resource manager on first use and reused afterwards.
        /// </summary>
        private GameObject VoicePrefab {
            get {
                if (m_VoicePrefab == null) {
                    m_VoicePrefab = ResourceManager<BattleResource.ERes, GameObject>.Get(BattleResource.ERes.Sound_UnitVoice);
                }
                return m_VoicePrefab;
            }
        }

        protected override void Init()
        {
            LoadExistList();
        }

        /// <summary>
        /// デッキ読み込み時、ユニットボイスリスト作成
        /// </summary>
        public IEnumerator Load(List<ICard> list, uint[] valForArtlist, UnityAction callBack)
        {
            // list and valForArtlist are read in parallel, so valForArtlist must be at least as
            // long as list.
            for (int i = 0, len = list.Count; i < len; i++) {
                var card = list[i];

                if (card.Category == CardCategory.Monster ||
                    card.Category == CardCategory.EvoMonster ||
                    card.Category == CardCategory.Virus) {

                    string sheetName = GetSheetName(card);
                    var foilSheetName = string.Empty;

                    // Art values at or above FOIL_IDENTIFIER mark foil cards.
                    bool isFoil = valForArtlist[i] >= CardID.FOIL_IDENTIFIER;
                    // ホロカードの場合
                    if (isFoil) {
                        foilSheetName = GetFoilSheetName(card);
                    }


                    if (isFoil && !m_VoiceList.ContainsKey(foilSheetName) ) {
                        yield return StartCoroutine(CreateWWW(foilSheetName, m_VoiceList, null));
                    }


                    // A usable foil controller means the normal sheet is skipped. A foil entry
                    // cached as null falls through to loading the normal sheet.
                    if (isFoil && m_VoiceList.ContainsKey(foilSheetName) && m_VoiceList[foilSheetName] != null) {
                        // ホロカードのボイスの存在を確認
                        continue;
                    }

                    // 普通のカードの場合
                    if (!m_VoiceList.ContainsKey(sheetName)) {
                        yield return StartCoroutine(CreateWWW(sheetName, m_VoiceList, null));
                    }
                }
            }

            // Runs once after every card is processed; it must not be null.
            callBack();
        }

        /// <summary>
        /// ユニットボイスを生成する
        /// </summary>
        public IEnumerator Create(Unit unit)
        {
            // Sheet names come from unit.CardInfo, while the foil flag is read from
            // unit.Info.CardInfo.CardId.
            string sheetName = GetSheetName(unit.CardInfo);
            var foilSheetName = string.Empty;

            bool isFoil = unit.Info.CardInfo.CardId.IsFoil;
            if(isFoil) {
                foilSheetName = GetFoilSheetName(unit.CardInfo);
            }

            // 重複確認
            if (isFoil) {
                // A foil entry cached as null falls through to the normal sheet below.
                if (m_VoiceList.ContainsKey(foilSheetName)) {
                    if (m_VoiceList[foilSheetName] != null) {
                        unit.Voice = m_VoiceList[foilSheetName];
                        yield break;
                    }
                } else {
                    yield return StartCoroutine(CreateWWW(foilSheetName, m_VoiceList, unit));
                    // CreateWWW always adds the key, so this lookup cannot miss. On success
                    // CreateWWW has already set unit.Voice.
                    if (m_VoiceList[foilSheetName] != null) {
                        yield break;
                    }
                }
            }

            // 重複確認
            if (m_VoiceList.ContainsKey(sheetName)) {
                unit.Voice = m_VoiceList[sheetName];
            } else {
                // On success CreateWWW assigns unit.Voice; when it stores null the unit's voice is
                // left unchanged.
                yield return StartCoroutine(CreateWWW(sheetName, m_VoiceList, unit));
            }
        }

        #region 音情報取得
        /// <summary>
        /// Sheet names known to exist; names outside this set are never loaded.
        /// </summary>
        private HashSet<string> m_ExistVoiceList = new HashSet<string>();

        // このリストに存在しないユニットのボイスの場合は再生しないようにする
        private Dictionary<string, UnitVoiceController> m_VoiceList = new Dictionary<string, UnitVoiceController>();

        #region 排他制御

        /// <summary>
        /// バンクファイルを読み込み
        /// </summary>
        public IEnumerator CreateWWW(string cueSheetName, Dictionary<string, UnitVoiceController> list, Unit unit)
        {
            // Dictionary.Add throws if the name is already present, which is why every caller
            // tests ContainsKey before starting this coroutine.
            if (!m_ExistVoiceList.Contains(cueSheetName)) {
                list.Add(cueSheetName, null);
                yield break;
            }

            const string Extension_Acb = ".acb";
            const string Extension_Awb = ".awb";
            string acbFile = cueSheetName + Extension_Acb;
            string awbFile = cueSheetName + Extension_Awb;

            if (false == SoundBindManager.IsSoundDataExist()) {
                list.Add(cueSheetName, null);
                yield break;
            }

            // Registration returns null on failure, which is cached as a null entry in the else
            // branch.
            CriAtomCueSheet cueSheet = CriAtomWrapper.AddCueSheet(cueSheetName, acbFile, awbFile, SoundBindManager.Instance.BinderInfo);
            if (cueSheet != null) {
                var obj = UnityEx.CreateAddChild(gameObject, VoicePrefab);
                var ctrl = obj.GetComponent<UnitVoiceController>();
                // The cue sheet must be set before Init, because OnInitialize reads CueSheetName;
                // Init then unloads the sheet again.
                ctrl.SetCueSheet(cueSheet);
                ctrl.Init(cueSheetName);

                // ボイス情報リストに追加
                list.Add(cueSheetName, ctrl);

                // インスタンス作成済み
                if (unit != null) {
                    unit.Voice = list[cueSheetName];
                }

            } else {
                list.Add(cueSheetName, null);
            }
        }
        #endregion

        #region 取得

        /// <summary>
        /// Takes 5 characters from index 8 of TextureFileName, drops the second and upper-cases the
        /// rest. For instance, "a_b12" becomes "AB12", giving "BANK_UNIT_AB12". Names shorter than
        /// 13 characters make Substring throw.
        /// </summary>
        private string GetSheetName(ICard card)
        {
            string fname = card.DataId.ToUpper();
            fname = card.TextureFileName;
            fname = fname.Substring(8, 5);
            fname = fname.Remove(1, 1);
            fname = fname.ToUpper();

            return BankName + fname;
        }

        /// <summary>
        /// Same derivation as GetSheetName with "_HOLO" appended, e.g. "BANK_UNIT_AB12_HOLO".
        /// </summary>
        private string GetFoilSheetName(ICard card)
        {
            string fname = card.DataId.ToUpper();
            fname = card.TextureFileName;
            fname = fname.Substring(8, 5);
            fname = fname.Remove(1, 1);
            fname = fname.ToUpper();

            return BankName + fname + BankFoilName;
        }

        
        #endregion

        #endregion
    }
}
