/*
 * Builds and serves the battle's table of ability definitions, keyed by name, with a second map
 * from ability id to the key each entry was stored under. Init picks the source from the static
 * local flag: a bundled JSON text asset parsed by DebugLoadJson, or the id list from
 * StaticDataManager read record by record in Load. Both loaders fill an AbilityInfo field by field
 * through AbilityInfoConvert and then register it by name, appending underscores on a clash, so
 * GetAbilityById goes from id to stored key to info. The class also says how many times a card's
 * ability may fire and pushes server-sent player parameters into both players.
 */
using System.Collections.Generic;
using Battle.Server;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Battle
{
    /// <summary>
    /// Singleton whose two maps exist only after Init; before that, and for anything not loaded,
    /// both lookups return null instead of throwing, because the missing-map and missing-key
    /// exceptions are caught.
    /// </summary>
    public class AbilityManager : SingletonMonoBehaviour<AbilityManager>
    {
        // Manager 実体を保持するDictionary
        private Dictionary<string, AbilityInfo> m_abilityList;
        /// <summary>
        /// Id-to-name reverse index. Load stores the key actually used, so an entry that had to be
        /// renamed with a trailing "_" is reached by its renamed key, not the original name.
        /// </summary>
        private Dictionary<int, string> m_abilityIdNameList;

        /// <summary>
        /// Static, so it is shared across instances; Init reads it once, so SetIsLocal must run
        /// before Init for the JSON path to be taken, and a later change does not reload anything.
        /// </summary>
        private static bool m_IsLocal = false;

        public static void SetIsLocal(bool isLocal)
        {
            m_IsLocal = isLocal;
        }

        public static bool IsLocal
        {
            get { return m_IsLocal; }
        }

        /// <summary>
        /// Any exception from the indexer, such as a missing key or a null name, is swallowed and
        /// turned into null, so callers must null-check the result.
        /// </summary>
        public AbilityInfo GetAbilityByName(string name)
        {
            try
            {
                return m_abilityList[name];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Two lookups, id to stored key and then key to info; a miss at either step yields null,
        /// including an id that Load skipped because its record was missing.
        /// </summary>
        public AbilityInfo GetAbilityById(int id)
        {
            try
            {
                var name = m_abilityIdNameList[id];

                try
                {
                    return m_abilityList[name];
                }
                catch
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        // データロード
        protected override void Init()
        {
            // Both maps are created fresh here, so running Init again drops everything loaded
            // before.
            m_abilityList = new Dictionary<string, AbilityInfo>();
            m_abilityIdNameList = new Dictionary<int, string>();

            if (IsLocal)      // Jsonファイルからの読み込みができるのはエディタにて。 Resources 以下から読み込む
            {
                // デバック用（Jsonファイル読み込み）
                var binAsset = Resources.Load("Texts/Dummy/AbilityInfoDB") as TextAsset;
                // Resources.Load gives null for a missing asset and the as cast gives null for a
                // non-text asset; either way reading text throws here and Init stops with both
                // maps still empty.
                string jsonText = binAsset.text;

                DebugLoadJson(jsonText);
            }
            else
            {
                // Server path: only the id list is fetched here, and Load looks each id up again
                // to get its full record.
                var abilityIds = StaticDataManager.Instance.GetAbilityIds();
                Load(abilityIds);
            }
        }

        /// <summary>
        /// Parses the whole text and walks the array under the list key; each element is one
        /// ability read by fixed key and fixed index, with two disappear timings, three params per
        /// condition and five per target and effect.
        /// </summary>
        private void DebugLoadJson(string jsonText)
        {
            SimpleJSON.JSONNode jsonData = SimpleJSON.JSONNode.Parse(jsonText);

            SimpleJSON.JSONNode dataList = jsonData["_abilitylist"];

            for (var i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];

                var info = new AbilityInfo();
                info.Id = data["ID"].AsInt;
                info.Name = data["アビリティ名"];
                info.DispName = data["アビリティ表示名"];
                // The converter's static AbilityId and AbilityName are set before the conversions
                // below, so while those calls run the fields refer to this entry.
                AbilityInfoConvert.AbilityId = info.Id;
                AbilityInfoConvert.AbilityName = info.Name;
                info.EfficacyText = data["効果説明"];
                info.FieldEfficacy = AbilityInfoConvert.StrToAbilityFieldEffectType(data["フィールド効果フラグ"]);
                info.ActivateTiming = AbilityInfoConvert.StrToAbilityTiming(data["発動タイミング"]);
                info.DisappearTimings[0] = AbilityInfoConvert.StrToAbilityEffectSpan(data["消失タイミング"][0]);
                info.DisappearTimings[1] = AbilityInfoConvert.StrToAbilityEffectSpan(data["消失タイミング"][1]);

                // 発動条件
                info.ActivateCondition.CondType = AbilityInfoConvert.Str2AbilityCondition(data["発動条件"]);
                info.ActivateCondition.CondParams[0] = data["発動条件パラメータ"][0].AsInt;
                info.ActivateCondition.CondParams[1] = data["発動条件パラメータ"][1].AsInt;
                info.ActivateCondition.CondParams[2] = data["発動条件パラメータ"][2].AsInt;

                // 追加条件
                info.AddConds[0].CondType = AbilityInfoConvert.Str2AbilityCondition(data["追加条件"]);
                info.AddConds[0].CondParams[0] = data["追加条件パラメータ"][0].AsInt;
                info.AddConds[0].CondParams[1] = data["追加条件パラメータ"][1].AsInt;
                info.AddConds[0].CondParams[2] = data["追加条件パラメータ"][2].AsInt;

                info.AddConds[1].CondType = AbilityInfoConvert.Str2AbilityCondition(data["追加条件2"]);
                info.AddConds[1].CondParams[0] = data["追加条件パラメータ2"][0].AsInt;
                info.AddConds[1].CondParams[1] = data["追加条件パラメータ2"][1].AsInt;
                info.AddConds[1].CondParams[2] = data["追加条件パラメータ2"][2].AsInt;

                info.AddConds[2].CondType = AbilityInfoConvert.Str2AbilityCondition(data["追加条件3"]);
                info.AddConds[2].CondParams[0] = data["追加条件パラメータ3"][0].AsInt;
                info.AddConds[2].CondParams[1] = data["追加条件パラメータ3"][1].AsInt;
                info.AddConds[2].CondParams[2] = data["追加条件パラメータ3"][2].AsInt;

                // 対象キーワード
                info.Target = AbilityInfoConvert.Str2AbilitTarget(data["対象"]);
                info.TargetParams[0] = data["対象パラメータ"][0].AsInt;
                info.TargetParams[1] = data["対象パラメータ"][1].AsInt;
                info.TargetParams[2] = data["対象パラメータ"][2].AsInt;
                info.TargetParams[3] = data["対象パラメータ"][3].AsInt;
                info.TargetParams[4] = data["対象パラメータ"][4].AsInt;

                info.Target2 = AbilityInfoConvert.Str2AbilitTarget(data["対象2"]);
                info.TargetParams2[0] = data["対象パラメータ2"][0].AsInt;
                info.TargetParams2[1] = data["対象パラメータ2"][1].AsInt;
                info.TargetParams2[2] = data["対象パラメータ2"][2].AsInt;
                info.TargetParams2[3] = data["対象パラメータ2"][3].AsInt;
                info.TargetParams2[4] = data["対象パラメータ2"][4].AsInt;

                // 効果
                info.Efficacy.EfficacyType = AbilityInfoConvert.Str2AbilityEfficacy(data["効果"]);
                info.Efficacy.EfficacyParams[0] = data["効果パラメータ"][0].AsInt;
                info.Efficacy.EfficacyParams[1] = data["効果パラメータ"][1].AsInt;
                info.Efficacy.EfficacyParams[2] = data["効果パラメータ"][2].AsInt;
                info.Efficacy.EfficacyParams[3] = data["効果パラメータ"][3].AsInt;
                info.Efficacy.EfficacyParams[4] = data["効果パラメータ"][4].AsInt;

                info.Efficacy2.EfficacyType = AbilityInfoConvert.Str2AbilityEfficacy(data["効果2"]);
                info.Efficacy2.EfficacyParams[0] = data["効果パラメータ2"][0].AsInt;
                info.Efficacy2.EfficacyParams[1] = data["効果パラメータ2"][1].AsInt;
                info.Efficacy2.EfficacyParams[2] = data["効果パラメータ2"][2].AsInt;
                info.Efficacy2.EfficacyParams[3] = data["効果パラメータ2"][3].AsInt;
                info.Efficacy2.EfficacyParams[4] = data["効果パラメータ2"][4].AsInt;

                // Add throws on a duplicate name. Each later entry then gets "_" appended until
                // its key is unused, e.g. "Foo" becomes "Foo_", then "Foo__".
                var key = info.Name;
                try
                {
                    m_abilityList.Add(key, info);
                }
                catch
                {
                    while (m_abilityList.ContainsKey(key))
                    {
                        key += "_";
                    }
                    m_abilityList.Add(key, info);
                }

                // Ids must be unique: Add throws on a repeated id, nothing here catches it, and
                // loading stops at that entry with the earlier entries kept.
                m_abilityIdNameList.Add(info.Id, key);
            }
        }

        /// <summary>
        /// For each id, fetches the record, copies the plain fields, converts the typed fields
        /// through AbilityInfoConvert, then copies named parameters into AbilityInfo's fixed
        /// arrays. When a record's Params is null or empty, the matching array keeps the values the
        /// AbilityInfo constructor gave it.
        /// </summary>
        private void Load(System.Collections.ObjectModel.ReadOnlyCollection<int> abilityIdList)
        {
            // Maps an array slot to the parameter key in a record's Params: slot 0 reads "x", slot
            // 1 "y", and so on up to slot 4 "b". Conditions use the first three keys, targets and
            // effects all five.
            var paramname = new string[] { "x", "y", "z", "a", "b" };

            foreach (var id in abilityIdList)
            {
                var info = new AbilityInfo();

                var data = StaticDataManager.Instance.GetAbility(id);
                // A missing record is logged and skipped, so that id gets no entry and
                // GetAbilityById later returns null for it.
                if (data == null)
                {
                    Debug.Log("Error !!! abilityData == null !!  id[ " + id + " ]");
                    continue;
                }
                info.Id = data.Id;
                info.Name = data.Name;
                info.DispName = data.DisplayName;
                info.EfficacyText = data.Description;
                AbilityInfoConvert.AbilityId = info.Id;
                AbilityInfoConvert.AbilityName = info.Name;

                info.FieldEfficacy = AbilityInfoConvert.ConvertAbilityFieldEfficacy(data.FieldEfficacy);
                info.ActivateTiming = AbilityInfoConvert.ConvertAbilityTiming(data.ActivateTiming);

                // Copies as many disappear timings as the record holds, writing each into
                // info.DisappearTimings at the same index.
                for (var i = 0; i < data.DisappearTimings.Count; ++i)
                {
                    info.DisappearTimings[i] = AbilityInfoConvert.ConvertAbilityEffectSpan(data.DisappearTimings[i]);
                }

                AbilityConditionEntry condData = null;

                // 発動条件
                condData = data.ActivateCondition;
                info.ActivateCondition.CondType = AbilityInfoConvert.ConvertAbilityCondition(condData.Type);
                // Params are read only when present; each key goes by TryGetValue straight into
                // the matching CondParams slot, e.g. Params of {x:3, z:1} fills slot 0 from x and
                // slot 2 from z, while the absent y is left to TryGetValue's miss result.
                if (condData.Params != null && condData.Params.Count > 0)
                {
                    for (var i = 0; i < 3; i++)
                    {
                        condData.Params.TryGetValue(paramname[i], out info.ActivateCondition.CondParams[i]);
                    }
                }

                // 追加条件
                for (var i = 0; i < 3; i++)
                {
                    // Always reads three additional-condition records, indexes 0 to 2, so the
                    // record must hold at least three.
                    condData = data.Additional[i];
                    info.AddConds[i].CondType = AbilityInfoConvert.ConvertAbilityCondition(condData.Type);
                    if (condData.Params != null && condData.Params.Count > 0)
                    {
                        for (var j = 0; j < 3; j++)
                        {
                            condData.Params.TryGetValue(paramname[j], out info.AddConds[i].CondParams[j]);
                        }
                    }
                }

                AbilityTargetEntry tagetdata = null;

                // 対象キーワード
                tagetdata = data.Target[0];
                // Two target records are read: Target[0] fills Target and TargetParams, and
                // Target[1] below fills Target2 and TargetParams2, each with five params keyed x
                // to b.
                info.Target = AbilityInfoConvert.ConvertAbilityTarget(tagetdata.Type);
                if (tagetdata.Params != null && tagetdata.Params.Count > 0)
                {
                    for (var i = 0; i < 5; ++i)
                    {
                        tagetdata.Params.TryGetValue(paramname[i], out info.TargetParams[i]);
                    }
                }

                tagetdata = data.Target[1];
                info.Target2 = AbilityInfoConvert.ConvertAbilityTarget(tagetdata.Type);
                if (tagetdata.Params != null && tagetdata.Params.Count > 0)
                {
                    for (var i = 0; i < 5; ++i)
                    {
                        tagetdata.Params.TryGetValue(paramname[i], out info.TargetParams2[i]);
                    }
                }

                AbilityEffect effect = null;

                // 効果
                effect = data.Effect[0];
                info.Efficacy.EfficacyType = AbilityInfoConvert.ConvertAbilityEfficacy(effect.Type);
                if (effect.Params != null && effect.Params.Count > 0)
                {
                    for (var j = 0; j < 5; j++)
                    {
                        effect.Params.TryGetValue(paramname[j], out info.Efficacy.EfficacyParams[j]);
                    }
                }

                // The second effect record fills Efficacy2 in the same way that Effect[0] filled
                // Efficacy.
                effect = data.Effect[1];
                info.Efficacy2.EfficacyType = AbilityInfoConvert.ConvertAbilityEfficacy(effect.Type);
                if (effect.Params != null && effect.Params.Count > 0)
                {
                    for (var j = 0; j < 5; j++)
                    {
                        effect.Params.TryGetValue(paramname[j], out info.Efficacy2.EfficacyParams[j]);
                    }
                }

                // Duplicate-name handling like the JSON path: each later entry gets "_" appended
                // until its key is unused.
                var key = info.Name;
                try
                {
                    m_abilityList.Add(key, info);
                }
                catch
                {
                    while (m_abilityList.ContainsKey(key))
                    {
                        key += "_";
                    }
                    m_abilityList.Add(key, info);
                }

                // Same unique-id rule as the JSON path; the value stored is the key actually used,
                // possibly with underscores added.
                m_abilityIdNameList.Add(info.Id, key);
            }
        }

        /// <summary>
        /// Registers one hard-coded sample ability under id 2000. It adds by plain name with no
        /// renaming, so Add throws if that name or that id is already present.
        /// </summary>
        private void DebugDataAdd()
        {
            AbilityInfo info = new AbilityInfo();

            // 以下の値は適当

            // =============
            // 基本情報
            // =============

            info.Id = 2000;
            info.Name = "テストデータ";
            info.DispName = "テストデータ";
            info.ActivateTiming = AbilityInfoConvert.StrToAbilityTiming("召喚");

            info.DisappearTimings[0] = AbilityInfoConvert.StrToAbilityEffectSpan("ダミー");
            info.DisappearTimings[1] = AbilityInfoConvert.StrToAbilityEffectSpan("ダミー");

            // =============
            // 発動条件
            // =============

            info.ActivateCondition.CondType = AbilityInfoConvert.Str2AbilityCondition("自身の召喚時");
            info.ActivateCondition.CondParams[0] = 0;
            info.ActivateCondition.CondParams[1] = 0;
            info.ActivateCondition.CondParams[2] = 0;

            // =============
            // 追加条件
            // =============

            info.AddConds[0].CondType = AbilityInfoConvert.Str2AbilityCondition("無条件");
            info.AddConds[0].CondParams[0] = 0;
            info.AddConds[0].CondParams[1] = 0;
            info.AddConds[0].CondParams[2] = 0;

            info.AddConds[1].CondType = AbilityInfoConvert.Str2AbilityCondition("無条件");
            info.AddConds[1].CondParams[0] = 0;
            info.AddConds[1].CondParams[1] = 0;
            info.AddConds[1].CondParams[2] = 0;

            info.AddConds[2].CondType = AbilityInfoConvert.Str2AbilityCondition("無条件");
            info.AddConds[2].CondParams[0] = 0;
            info.AddConds[2].CondParams[1] = 0;
            info.AddConds[2].CondParams[2] = 0;

            // =============
            // 対象キーワード
            // =============

            info.Target = AbilityInfoConvert.Str2AbilitTarget("相手プレイヤー");
            info.TargetParams[0] = 0;
            info.TargetParams[1] = 0;
            info.TargetParams[2] = 0;
            info.TargetParams[3] = 0;
            info.TargetParams[4] = 0;

            info.Target2 = AbilityInfoConvert.Str2AbilitTarget("なし");
            info.TargetParams2[0] = 0;
            info.TargetParams2[1] = 0;
            info.TargetParams2[2] = 0;

            // =============
            // 効果
            // =============

            info.Efficacy.EfficacyType = AbilityInfoConvert.Str2AbilityEfficacy("プレイヤーにダメージ");
            info.Efficacy.EfficacyParams[0] = 1;
            info.Efficacy.EfficacyParams[1] = 0;
            info.Efficacy.EfficacyParams[2] = 0;
            info.Efficacy.EfficacyParams[3] = 0;
            info.Efficacy.EfficacyParams[4] = 0;

            info.Efficacy2.EfficacyType = AbilityInfoConvert.Str2AbilityEfficacy("効果なし");
            info.Efficacy2.EfficacyParams[0] = 0;
            info.Efficacy2.EfficacyParams[1] = 0;
            info.Efficacy2.EfficacyParams[2] = 0;
            info.Efficacy2.EfficacyParams[3] = 0;
            info.Efficacy2.EfficacyParams[4] = 0;

            m_abilityList.Add(info.Name, info);

            m_abilityIdNameList.Add(info.Id, info.Name); // 逆引き
        }

        // 発動できる回数
        public int GetActivationCount(int cardId)
        {
            // The listed card ids return 5 and every other id returns 1, e.g. 754 gives 5 and 755
            // gives 1.
            switch (cardId)
            {
                    case 754:
                    case 757:
                    case 632:
                    case 634:
                    case 598:
                    case 599:
                    case 606:
                    case 615:
                    case 623:
                    case 731:
                    case 778:
                    case 867:
                    case 893:
                    return 5;
            }

            return 1;
        }

        // アビリティの効果を適用する
        public void ApplyEfficacy(ActionInfoUnitAbility info)
        {
            var info2 = GetAbilityById(info.AbilityId);

            UpdatePlayerParams(info);
        }

        /// <summary>
        /// Copies the server-sent parameters into both players first, then realigns the units on
        /// both fields.
        /// </summary>
        public void UpdatePlayerParams(ActionInfoUnitAbility info)
        {
            // プレイヤー情報反映
            BattleContext.Instance.PlayerSelf.ParameterUpdate(info.SelfPlayer);
            BattleContext.Instance.PlayerOpponent.ParameterUpdate(info.OppoPlayer);

            BattleContext.Instance.PlayerSelf.Field.AlignUnits(true);
            BattleContext.Instance.PlayerOpponent.Field.AlignUnits(true);
        }
    }
}
