/*
 * Holds the client-side state of a battle unit. UnitAbilityInfo keeps a list of ability-driven
 * modifiers, each tagged with the turn and card handle that caused it, the ability ID, the
 * efficacy, the span and the kind of parameter it changes. AddValue merges repeats of field
 * abilities, GetValue and GetValueF sum the active entries, and CheckSpan drops entries of a given
 * span. UnitInfo stores BP, level, flags, card data and special effects, and derives effective BP
 * from its base BP and the BpMul and BpDmamage sums of its UnitAbilityInfo. Copy and Convert fill
 * a UnitInfo from another instance or from server data.
 */
using System.Collections.Generic;
using UnityEngine;
using Battle.Server;
using Battle.Server.Ability;
using Battle.Dbg;
using DG.Tweening;

namespace Battle
{
    /// <summary>
    /// AbilityList exposes the live list, so callers can edit entries directly.
    /// </summary>
    [System.Serializable]
    public class UnitAbilityInfo
    {
        /// <summary>
        /// Result of AddValue: tells the caller whether an entry was added, had its value changed
        /// or had its active flag flipped.
        /// </summary>
        public enum AddType
        {
            None,           // 変化なし
            New,            // 新規
            ChangeValue,    // 値の変更
            ChangeActive,   // アクティブ状態の変更
        }

        /// <summary>
        /// Chooses which sum an entry feeds. GetBp reads BpDmamage through GetValue and BpMul
        /// through GetValueF.
        /// </summary>
        public enum UnitParamType
        {
            Etc,        // 何もしない
            BpDmamage,  // BPダメージ用
            BpMul,      // BPの倍率
            SpEffect,   // スペシャル
            Remove,     // ターンエンド扱いになるので暫定対処用
        }

        [System.Serializable]
        public class UnitAbility
        {
            bool m_Active;                              // このパラメータが現在有効状態になっているか

            Turn m_Turn;                                // 変更を行ったユニットのターン
            CardHandle m_CardHandle;                    // 変更を行ったユニットのハンドル番号

            /// <summary>
            /// For entries added through AddValueF, this holds the float multiplied by 100 and
            /// truncated.
            /// </summary>
            int m_Value;                                // ユニットに発生する変更値

            UnitParamType m_ParamType;                  // どの変更を行うか

            int m_AbilityId;                            // 何のIDで変更を行ったか
            bool m_IsSecond;                            // 2回目のスーパースキルそのもの効果か
            Ability_Efficacy m_Efficacy;                // 効果の分類
            Ability_EffectSpan m_Span;                  // 持続期間
            Ability_FieldEffectType m_Field;            // フィールドアビリティかどうか

            /// <summary>
            /// Defaults are active, AbilityId -1 and CardHandle None. The five-argument FindAbility
            /// never matches an entry looked up with a None handle.
            /// </summary>
            public UnitAbility()
            {
                m_Active        = true;
                m_Turn          = Turn.First;
                m_CardHandle    = CardHandle.None;
                m_Value         = 0;
                m_AbilityId     = -1;
                m_Efficacy      = Ability_Efficacy.NoEffect;
                m_Span          = Ability_EffectSpan.Dummy;
                m_Field         = Ability_FieldEffectType.None;
                m_IsSecond      = false;
                m_ParamType     = UnitParamType.Etc;
            }

            /// <summary>
            /// AbilityId and Field are taken from the AbilityInfo, so ability must not be null.
            /// </summary>
            public UnitAbility(
                Turn turn,
                CardHandle cardHandle,
                int value,
                AbilityInfo ability,
                Ability_Efficacy efficacy,
                Ability_EffectSpan span,
                bool isSecond,
                UnitParamType type,
                bool isActive)
            {
                m_Active        = isActive;
                m_Turn          = turn;
                m_CardHandle    = cardHandle;
                m_Value         = value;
                m_AbilityId     = ability.Id;
                m_Efficacy      = efficacy;
                m_Span          = span;
                m_Field         = ability.FieldEfficacy;
                m_IsSecond      = isSecond;
                m_ParamType     = type;
            }

            /// <summary>
            /// Builds a separate entry, so later SetValue or Active changes do not reach the source
            /// entry. DeepCopy relies on this.
            /// </summary>
            public UnitAbility( UnitAbility param )
            {
                Copy( param );
            }

            public bool Active
            {
                get { return m_Active; }
                set { m_Active = value; }
            }

            public Turn Turn
            {
                get { return m_Turn; }
            }

            public CardHandle CardHandle
            {
                get { return m_CardHandle; }
            }

            public void SetValue( int value )
            {
                m_Value = value;
            }

            public int Value
            {
                get { return m_Value; }
            }

            public UnitParamType ParamType
            {
                get { return m_ParamType; }
            }

            public int AbilityId
            {
                get { return m_AbilityId; }
            }

            public bool IsSecond
            {
                get { return m_IsSecond; }
            }

            public Ability_Efficacy Efficacy
            {
                get { return m_Efficacy; }
            }

            public Ability_EffectSpan Span
            {
                get { return m_Span; }
            }

            public Ability_FieldEffectType Field
            {
                get { return m_Field; }
            }

            /// <summary>
            /// ディープコピー
            /// </summary>
            public void Copy( UnitAbility param )
            {
                // Copies every field, including Active and ParamType, which Remove and FindAbility
                // ignore when matching.
                m_Active        = param.Active;
                m_Turn          = param.Turn;
                m_CardHandle    = param.CardHandle;
                m_Value         = param.Value;
                m_AbilityId     = param.AbilityId;
                m_Efficacy      = param.Efficacy;
                m_Span          = param.Span;
                m_Field         = param.Field;
                m_IsSecond      = param.IsSecond;
                m_ParamType     = param.ParamType;
            }
        }

        /// <summary>
        /// After Copy, entries may be shared with other UnitAbilityInfo instances. Changing an
        /// entry's value or active flag then changes it everywhere it is shared.
        /// </summary>
        List<UnitAbility> m_AbilityList = new List<UnitAbility>();
        public List<UnitAbility> AbilityList{ get{ return m_AbilityList; } }

        public UnitAbilityInfo()
        {
        }

        public UnitAbilityInfo( UnitAbilityInfo ability )
        {
            Copy( ability );
        }

        /// <summary>
        /// 参照コピー
        /// </summary>
        public void Copy( UnitAbilityInfo ability )
        {
            // Only the list is new. The UnitAbility objects are the source's, unlike DeepCopy,
            // which constructs a new UnitAbility for each.
            m_AbilityList.Clear();
            m_AbilityList.AddRange( ability.AbilityList );
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        public void DeepCopy( UnitAbilityInfo src )
        {
            m_AbilityList.Clear();
            for(int i=0; i<src.m_AbilityList.Count; ++i)
                m_AbilityList.Add( new UnitAbility( src.m_AbilityList[i] ) );
        }

        /// <summary>
        /// 一致する物を削除する
        /// </summary>
        public bool Remove( UnitAbility ability )
        {
            // Matches on turn, card handle, ability ID, efficacy and span, ignoring value, active
            // flag and parameter type. Only the first match is removed.
            foreach( UnitAbility list in m_AbilityList )
            {
                if (list.Turn == ability.Turn &&
                    list.CardHandle == ability.CardHandle &&
                    list.AbilityId == ability.AbilityId &&
                    list.Efficacy == ability.Efficacy &&
                    list.Span == ability.Span )
                {
                    // Returning right after Remove ends the foreach before the modified list is
                    // enumerated again, which would otherwise throw.
                    m_AbilityList.Remove( list );
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 一致する物を削除する
        /// </summary>
        public bool Remove( CardHandle cardHandle, int abilityId )
        {
            // Removes only the first entry with this handle and ID, whatever its turn or span.
            for (int i = 0; i < m_AbilityList.Count; ++i)
            {
                UnitAbility ability = m_AbilityList[i];
                if (ability.CardHandle == cardHandle &&
                    ability.AbilityId == abilityId )
                {
                    m_AbilityList.Remove(ability);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定されたタイプに登録された値を取り出す
        /// </summary>
        public int GetValue( UnitParamType type )
        {
            // Inactive entries are skipped, and an empty list or no match gives 0. Example: active
            // BpDmamage entries of 300 and 200 plus an inactive 500 sum to 500.
            int work = 0;
            foreach( UnitAbility value in m_AbilityList )
            {
                if (value.Active == true &&
                    value.ParamType == type )
                {
                    work += value.Value;
                }
            }
            return work;
        }

        /// <summary>
        /// 指定されたタイプに登録された値を取り出す
        /// </summary>
        public float GetValueF( UnitParamType type )
        {
            float work = 0f;
            foreach( UnitAbility param in m_AbilityList )
            {
                if (param.Active == true &&
                    param.ParamType == type )
                {
                    work += param.Value;
                }
            }
            // Entries of this type are stored times 100, so the sum is scaled back: active BpMul
            // entries of 150 and 50 give 2.0. Several multipliers add rather than multiply.
            return work * 0.01f;
        }

        /// <summary>
        /// 値を登録する
        /// </summary>
        public AddType AddValue(
            Turn turn,
            CardHandle cardHandle,
            int value,
            AbilityInfo ability,
            Ability_Efficacy efficacy,
            Ability_EffectSpan span,
            bool isSecond,
            UnitParamType type,
            bool isActive,
            bool isAdd = false)
        {
            UnitAbility work = null;

            // 新規登録をするものか
            if ( ability.FieldEfficacy == Ability_FieldEffectType.None || isAdd == true)
            {
                work = new UnitAbility( turn, cardHandle, value, ability, efficacy, span, isSecond, type, isActive );
                m_AbilityList.Add( work );
                return AddType.New;
            }

            // 既に登録されているかを調べる
            work = FindAbility( turn, cardHandle, ability, efficacy, span );
            if (work == null)
            {
                work = new UnitAbility( turn, cardHandle, value, ability, efficacy, span, isSecond, type, isActive );
                m_AbilityList.Add( work );
                return AddType.New;
            }

            // 既に登録されているのであれば値を変更する
            if( work.Active != isActive )
            {
                work.Active = isActive;
                work.SetValue( value );
                return AddType.ChangeActive;
            }
            else if( work.Value != value )
            {
                work.SetValue( value );
                return AddType.ChangeValue;
            }

            return AddType.None;
        }

        /// <summary>
        /// 値を登録する
        /// </summary>
        public AddType AddValueF(
            Turn turn,
            CardHandle cardHandle,
            float value,
            AbilityInfo ability,
            Ability_Efficacy efficacy,
            Ability_EffectSpan span,
            bool isSecond,
            UnitParamType type,
            bool isActive )
        {
            // 100倍して管理する
            value *= 100f;
            // The float is scaled by 100 and the int cast truncates toward zero: 1.5 becomes 150
            // and 0.333 becomes 33, so precision below 0.01 is lost. GetValueF reverses the scale.
            return AddValue( turn, cardHandle, (int)value, ability, efficacy, span, isSecond, type, isActive );
        }

        /// <summary>
        /// 指定されたものを取り出す
        /// </summary>
        public UnitAbility FindAbility(
            Turn turn,
            CardHandle cardHandle,
            AbilityInfo ability,
            Ability_Efficacy efficacy,
            Ability_EffectSpan span )
        {
            foreach( UnitAbility param in m_AbilityList )
            {
                // A None handle turns matching off entirely, so no entry is returned for it.
                if ( cardHandle != CardHandle.None &&
                    param.Turn == turn &&
                    param.CardHandle == cardHandle &&
                    param.AbilityId == ability.Id &&
                    param.Efficacy == efficacy &&
                    param.Span == span )
                {
                    return param;
                }
            }
            return null;
        }

        /// <summary>
        /// 指定されたIDを取得
        /// </summary>
        public UnitAbility FindAbility(CardHandle cardHandle, int abilityId)
        {
            for (int i = 0; i < m_AbilityList.Count; ++i)
            {
                UnitAbility ability = m_AbilityList[i];
                // Unlike the five-argument overload, this one also matches CardHandle.None and
                // ignores turn, efficacy and span.
                if (ability.CardHandle == cardHandle &&
                    ability.AbilityId == abilityId)
                {
                    return ability;
                }
            }
            return null;
        }

        /// <summary>
        /// 指定されたタイプをすべて取得
        /// </summary>
        public List<UnitAbility> FindAbilitys( UnitParamType type )
        {
            List<UnitAbility> list = new List<UnitAbility>();
            foreach (UnitAbility ability in m_AbilityList)
            {
                // Inactive entries are included; GetBp filters on Active itself.
                if (ability.ParamType == type)
                {
                    list.Add(ability);
                }
            }
            return list;
        }

        /// <summary>
        /// フィールドアビリティがあるか
        /// </summary>
        public bool IsHaveAbility( Ability_FieldEffectType type)
        {
            foreach (UnitAbility ability in m_AbilityList)
            {
                // Checks the Field category of every entry, active or not; the first hit returns
                // true.
                if (ability.Field == type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定されたSpanのものを取得して削除する
        /// </summary>
        /// <param name="span"></param>
        /// <returns></returns>
        public List<UnitAbility> CheckSpan(Ability_EffectSpan span)
        {
            // Matches are collected first and removed in a second loop, because removing inside
            // the first foreach would break its enumerator. The removed entries are returned; an
            // empty list means nothing had that span.
            List<UnitAbility> removeAbilitys = new List<UnitAbility>();
            foreach (UnitAbility ability in m_AbilityList)
            {
                if(ability.Span == span)
                {
                    removeAbilitys.Add(ability);
                }
            }

            foreach (UnitAbility ability in removeAbilitys)
            {
                m_AbilityList.Remove(ability);
            }

            return removeAbilitys;
        }
    }

    /// <summary>
    /// ユニット情報.
    /// </summary>
    public class UnitInfo
    {
        /// <summary>
        /// プレイヤー上のキャラクター格納位置.
        /// </summary>
        int m_Index;

        /// <summary>
        /// 召喚したターン
        /// </summary>
        Turn m_Turn;

        /// <summary>
        /// BP
        /// </summary>
        int m_Bp;
        /// <summary>
        /// BP上限.
        /// </summary>
        int m_BpMax;
        /// <summary>
        /// BP上限増加値.
        /// </summary>
        int m_BpMaxChangeValue;

        /// <summary>
        ///  LVポイント.
        /// </summary>
        int m_Lv;

        /// <summary>
        /// スキル起動.
        /// </summary>
        bool m_Activate;

        /// <summary>
        /// 召喚酔い
        /// </summary>
        bool m_IsSummonsBuzz;

        /// <summary>
        /// オーバークロック
        /// </summary>
        bool m_IsOverClock;

        /// <summary>
        /// 出撃中フラグ.
        /// </summary>
        bool m_IsAttack;
        /// <summary>
        /// 防衛中フラグ.
        /// </summary>
        bool m_IsBlock;

        /// <summary>
        /// 除外されたフラグ
        /// </summary>
        bool m_IsDead;

        /// <summary>
        /// ブレイクフラグ.
        /// </summary>
        bool m_IsBreak;

        /// <summary>
        /// バウンスフラグ.
        /// </summary>
        bool m_IsBounce;

        /// <summary>
        /// カード情報.
        /// </summary>
        CardInfo m_CardInfo;

        /// <summary>
        /// BPの減少値.
        /// 負荷ダメージ等で受けた分.
        /// </summary>
        int m_BpMinusDamage;

        bool m_BlockCemetary;

        /// <summary>
        /// 除外されて死亡拒否アビリティを持っているユニットの死亡拒否アビリティが発動したときのフラグ
        /// </summary>
        bool m_IsDeadAbility;

        /// <summary>
        /// 寿命
        /// </summary>
        int m_LifeSpan;

        /// <summary>
        /// 魅力ユニットに変身中フラグ.
        /// </summary>
        bool m_IsCopy;

        /// <summary>
        /// Refilled as a whole by SetCardList. The list object itself is never swapped, so
        /// references obtained from SpEffects stay valid.
        /// </summary>
        List<BaseUnitSpEffect> m_SpEffects = new List<BaseUnitSpEffect>();

        /// <summary>
        /// Created once per UnitInfo and refilled by Copy and Convert rather than replaced.
        /// </summary>
        UnitAbilityInfo m_UnitAbilityInfo = new UnitAbilityInfo();


        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UnitInfo()
        {
            // CardInfo is created up front because Copy and Convert call Copy or Convert on the
            // existing instance instead of assigning a new one.
            m_CardInfo = new CardInfo();
        }

        public void SetIndex(int value)
        {
            m_Index = value;
        }

        public int Index
        {
            get { return m_Index; }
        }

        public void SetTurn(Turn value)
        {
            m_Turn = value;
        }

        public Turn Turn
        {
            get { return m_Turn; }
        }

        public void SetBp(int value)
        {
            // BP may go as low as -99999999; the effective value from GetBp is floored at 0
            // anyway.
            m_Bp = Mathf.Clamp(value, -99999999, 99999999);

        }

        public int Bp
        {
            get { return m_Bp; }
        }

        public void SetBpMax(int value)
        {
            // The base maximum cannot be negative, while the change value below may be.
            m_BpMax = Mathf.Clamp(value, 0, 99999999);
        }

        public int BpMax
        {
            get { return m_BpMax; }
        }

        public void SetBpMaxChangeValue(int value)
        {
            m_BpMaxChangeValue = Mathf.Clamp(value, -99999999, 99999999);
        }

        public int BpMaxChangeValue
        {
            get { return m_BpMaxChangeValue; }
        }

        public void SetLv(int value)
        {
            m_Lv = value;
        }

        public int Lv
        {
            get { return m_Lv; }
        }

        public void SetActivate(bool value)
        {
            m_Activate = value;
        }

        public bool Activate
        {
            get { return m_Activate; }
        }

        public void SetIsSummonsBuzz(bool value)
        {
            m_IsSummonsBuzz = value;
        }

        public bool IsSummonsBuzz
        {
            get { return m_IsSummonsBuzz; }
        }

        public void SetIsOverClock(bool value)
        {
            m_IsOverClock = value;
        }

        public bool IsOverClock
        {
            get { return m_IsOverClock; }
        }

        public void SetIsAttack(bool value)
        {
            m_IsAttack = value;
        }

        public bool IsAttack
        {
            get { return m_IsAttack; }
        }

        public void SetIsBlock( bool value )
        {
            m_IsBlock = value;
        }

        public bool IsBlock
        {
            get { return m_IsBlock; }
        }

        public void SetIsDead( bool value )
        {
            m_IsDead = value;
        }

        public bool IsDead
        {
            get { return m_IsDead; }
        }

        public void SetIsBreak( bool value )
        {
            m_IsBreak = value;
        }

        public bool IsBreak
        {
            get { return m_IsBreak; }
        }

        public void SetIsBounce( bool value )
        {
            m_IsBounce = value;
        }

        public bool IsBounce
        {
            get { return m_IsBounce; }
        }

        public void SetCardInfo( CardInfo value )
        {
            m_CardInfo = value;
        }

        public CardInfo CardInfo
        {
            get { return m_CardInfo; }
        }

        public void SetCardList( List<BaseUnitSpEffect> value )
        {
            // Clear then AddRange copies the elements into this instance's own list. The
            // BaseUnitSpEffect objects themselves are shared with the caller.
            m_SpEffects.Clear();
            m_SpEffects.AddRange( value );
        }

        public List<BaseUnitSpEffect> SpEffects
        {
            get { return m_SpEffects; }
        }

        public UnitAbilityInfo UnitAbilityInfo
        {
            get { return m_UnitAbilityInfo; }
        }

        public void SetBpMinusDamage( int value )
        {
            m_BpMinusDamage = Mathf.Clamp(value, -99999999, 99999999);
        }

        public int BpMinusDamage
        {
            get { return m_BpMinusDamage; }
        }

        public bool BlockCemetary
        {
            get { return m_BlockCemetary; }
            set { m_BlockCemetary = value; }
        }

        public bool IsDeadAbility
        {
            get { return m_IsDeadAbility; }
            set { m_IsDeadAbility = value; }
        }

        public void SetLifeSpan( int value )
        {
            m_LifeSpan = value;
        }

        public int LifeSpan
        {
            get {return m_LifeSpan;}
        }

        public void SetIsCopy( bool value )
        {
            m_IsCopy = value;
        }

        public bool IsCopy
        {
            get { return m_IsCopy; }
        }

        public int GetBp()
        {
            int bp = m_Bp;
            // Only active BpMul entries count. If every BpMul entry is inactive, the base BP is
            // kept.
            if (m_UnitAbilityInfo.FindAbilitys(UnitAbilityInfo.UnitParamType.BpMul).Exists(a => a.Active))
            {
                // The multiplier comes from the summed entries stored times 100, and the product
                // is truncated: BP 3000 with an active BpMul of 150 gives 4500.
                bp = (int)(bp * m_UnitAbilityInfo.GetValueF(UnitAbilityInfo.UnitParamType.BpMul));
            }
            // Active BpDmamage and the stored minus damage are subtracted, then the result is
            // clamped to 0..99999999. Continuing from 4500, a BpDmamage of 1000 and BpMinusDamage
            // of 500 give 3000; a total damage of 6000 gives 0, not a negative value.
            return Mathf.Clamp(bp - m_UnitAbilityInfo.GetValue(UnitAbilityInfo.UnitParamType.BpDmamage) - m_BpMinusDamage, 0, 99999999);
        }

        public void Copy(UnitInfo param)
        {
            // Each field goes through its setter where one exists, so the same clamps apply as for
            // direct writes. Special effects and ability entries are shared with param rather than
            // cloned.
            SetIndex(param.Index);
            SetTurn(param.Turn);
            SetBp(param.Bp);
            SetBpMax(param.BpMax);
            SetBpMaxChangeValue(param.BpMaxChangeValue);
            SetLv(param.Lv);
            SetActivate(param.Activate);
            SetIsSummonsBuzz(param.IsSummonsBuzz);
            SetIsOverClock(param.IsOverClock);
            SetIsAttack(param.IsAttack);
            SetIsBlock(param.IsBlock);
            SetIsDead(param.IsDead);
            SetIsBreak(param.IsBreak);
            SetIsBounce(param.IsBounce);
            SetCardList( param.SpEffects );
            m_CardInfo.Copy(param.CardInfo);
            m_UnitAbilityInfo.Copy(param.UnitAbilityInfo);
            SetBpMinusDamage(param.BpMinusDamage);
            m_BlockCemetary = param.BlockCemetary;
            m_IsDeadAbility = param.IsDeadAbility;
            SetLifeSpan(param.LifeSpan);
            SetIsCopy(param.IsCopy);
        }

        public void Convert(ServerUnitInfo param)
        {
            // Mirrors Copy for server data. Here special effects are rebuilt as new
            // BaseUnitSpEffect objects, while ability entries are still taken over by reference.
            SetIndex(param.Index);
            SetTurn(param.Turn);
            SetBp(param.Bp);
            SetBpMax(param.BpMax);
            SetBpMaxChangeValue(param.BpMaxChangeValue);
            SetLv(param.Lv);
            SetActivate(param.Activate);
            SetIsSummonsBuzz(param.IsSummonsBuzz);
            SetIsOverClock(param.IsOverClock);
            SetIsAttack(param.IsAttack);
            SetIsBlock(param.IsBlock);
            SetIsDead(param.IsDead);
            SetIsBreak(param.IsBreak);
            SetIsBounce(param.IsBounce);
            m_CardInfo.Convert(param.CardInfo);
            List<BaseUnitSpEffect> work = new List<BaseUnitSpEffect>();
            for(int i=0,iMax=param.SpEffects.Count; i<iMax; ++i)
            {
                work.Add(new BaseUnitSpEffect(param.SpEffects[i]));
            }
            SetCardList(work);
            m_UnitAbilityInfo.Copy(param.UnitAbilityInfo);
            SetBpMinusDamage(param.BpMinusDamage);
            m_BlockCemetary = param.BlockCemetary;
            m_IsDeadAbility = param.IsDeadAbility;
            SetLifeSpan(param.LifeSpan);
            SetIsCopy(param.IsCopy);
        }

        /// <summary>
        /// 指定されたアビリティが起動しているか
        /// </summary>
        public bool IsHaveAbility(Ability_FieldEffectType type)
        {
            return m_UnitAbilityInfo.IsHaveAbility(type);
        }

        /// <summary>
        /// フィールドアビリティを持っているか
        /// </summary>
        public bool IsHaveFieldAbility()
        {
            //DisableAbility持っていたら常にフィールドアビリティ持っていない
            for (int j = 0; j < m_SpEffects.Count; j++)
            {
                if (m_SpEffects[j].Label == ServerUnitLabelDefine.SpEffectLabel.DisableAbility)
                {
                    return false;
                }
            }

            // Otherwise the card's ability IDs, stored as strings, are parsed and looked up in
            // AbilityManager; a non-numeric ID makes int.Parse throw. The first ability of type
            // Field returns true.
            for (int i = 0; i < m_CardInfo.BaseCardInfo.Abilities.Count; ++i)
            {
                AbilityInfo ability = SingletonMonoBehaviour<AbilityManager>.Instance.GetAbilityById(int.Parse(m_CardInfo.BaseCardInfo.Abilities[i]));
                if( ability.FieldEfficacy == Ability_FieldEffectType.Field )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定したラベルの特殊効果を持っているか
        /// </summary>
        public bool IsHaveSpEffect(ServerUnitLabelDefine.SpEffectLabel label)
        {
            // Returns on the first effect with the label; an empty list gives false.
            foreach(BaseUnitSpEffect spEffect in m_SpEffects)
            {
                if(spEffect.Label == label)
                {
                    return true;
                }
            }

            return false;
        }

    }
    /// <summary>
    /// One special effect on a unit: its label, the player and unit that applied it, the ability ID
    /// and span, and up to five integer parameters whose meaning depends on the label.
    /// </summary>
    public class BaseUnitSpEffect
    {

        ServerUnitLabelDefine.SpEffectLabel m_Label;

        // このSpEffectを登録している配列のインデックス
        // リリースするときに必要なのだが、一応本来求めれるデータではないので覚えておく
        int m_Index;

        /// <summary>
        /// 何CPUが行った効果か
        /// </summary>
        int m_PlayerId;

        /// <summary>
        /// 何ユニットが行った効果か
        /// </summary>
        CardHandle m_UnitCardHandle;

        /// <summary>
        /// 誰が行った効果か（設定者の名前）
        /// </summary>
        string m_ExecutorName;

        /// <summary>
        /// Ability.JSONのID
        /// </summary>
        protected int m_AbilityId;

        /// <summary>
        /// 効果適応範囲
        /// </summary>
        protected Ability_EffectSpan m_Span;

        /// <summary>
        /// SpEffectの種類。種類によってここに格納される値は以下のように変化する
        /// Trample(突進)：
        ///
        /// AttackselectActive(普通の攻撃を行うアタックへの変更)
        ///
        /// NoAttackSelected(攻撃を行わない)
        ///
        /// ForceDuel（強制デュエル)：なし
        ///
        /// NotBlock（ブロック不可）：なし
        ///
        /// NoElementAbilitySelected（エレメントアビリティを発動ﾀｰﾝｴﾝﾄﾞ時に受けない）
        ///
        /// ActiveGuard（スキル無効）：なし
        ///
        /// Unblockable（ブロック不可）：なし
        ///
        /// NoTurnstartActiveRefresh（スキル再起動不可）：なし
        ///
        /// ForceBlock(強制ブロック）：なし
        ///
        /// NowbpGuard（BPダメージ１回軽減）：
        /// [0]:
        /// 0: 戦闘のみ
        /// 1: 負荷ダメージ
        /// 2: どちらも
        ///
        /// BpGuard(BPダメージ防護）：１固定
        ///
        /// BounceGuard（バウンス無効）：なし
        ///
        /// DeathGuard(死亡無効)
        ///
        /// UnableAbilityOverclock（アビリティ不可能でﾀｰﾝｴﾝﾄﾞまでになるまでがｵｰﾊﾞｰｸﾛｯｸになる）：なし
        ///
        /// Speedmove(速攻）：なし
        ///
        /// Fortitude(不屈):なし
        ///
        /// BpGuardByEffect(BPダメージ防護[効果発動に限る]）：１固定
        ///
        /// DisableAbility(無効):なし
        ///
        /// ExcludeGuard(除外無効）：なし
        /// </summary>
        protected int[] m_Param = new int[5];

        /// <summary>
        /// Leaves the label at the enum's default value and all five parameters at 0.
        /// </summary>
        public BaseUnitSpEffect()
        {
        }

        public BaseUnitSpEffect(ServerBaseUnitSpEffect param)
        {
            Convert(param);
        }

        public void SetLabel( ServerUnitLabelDefine.SpEffectLabel value )
        {
            m_Label = value;
        }

        public ServerUnitLabelDefine.SpEffectLabel Label
        {
            get { return m_Label; }
        }

        public void SetIndex(int value)
        {
            m_Index = value;
        }

        public int Index
        {
            get { return m_Index; }
        }

        /// <summary>
        /// プレイヤーIDを設定
        /// </summary>
        public void SetPlayerId(int id)
        {
            m_PlayerId = id;
        }

        /// <summary>
        /// プレイヤーIDを取得
        /// </summary>
        public int PlayerId
        {
            get { return m_PlayerId; }
        }

        public void SetUnitCardHandle( CardHandle value )
        {
            m_UnitCardHandle = value;
        }

        public CardHandle UnitCardHandle
        {
            get { return m_UnitCardHandle; }
        }

        public void SetExecutorName( string value )
        {
            m_ExecutorName = value;
        }

        public string ExecutorName
        {
            get { return m_ExecutorName; }
        }

        public void SetAbilityId( int value )
        {
            m_AbilityId = value;
        }

        public int AbilityId
        {
            get { return m_AbilityId; }
        }

        public void SetEffectSpan( Ability_EffectSpan value )
        {
            m_Span = value;
        }

        public Ability_EffectSpan Span
        {
            get { return m_Span; }
        }

        public void SetParam( int[] param )
        {
            // A null array leaves the existing parameters untouched. Otherwise exactly the first
            // five values are copied, so the source must have at least five elements or an
            // IndexOutOfRangeException follows. Copying values keeps the two arrays unshared.
            if (param != null)
            {
                for (int i = 0; i < m_Param.Length; i++)
                {
                    m_Param[i] = param[i];
                }
            }
        }

        public int[] Param
        {
            get { return m_Param; }
        }

        /// <summary>
        /// コピーを行う
        /// </summary>
        /// <param name="param"></param>
        public void Copy( BaseUnitSpEffect param )
        {
            // Copy and Convert run the same setter sequence. SetParam copies parameter values, so
            // the copy never shares the source's array.
            SetIndex(param.Index);
            SetPlayerId(param.PlayerId);
            SetUnitCardHandle( param.UnitCardHandle );
            SetLabel( param.Label );
            SetExecutorName( param.ExecutorName );
            SetAbilityId( param.AbilityId );
            SetEffectSpan( param.Span );
            SetParam( param.Param );
        }

        /// <summary>
        /// コンバートを行う
        /// </summary>
        /// <param name="param"></param>
        public void Convert( ServerBaseUnitSpEffect param )
        {
            SetIndex(param.Index);
            SetPlayerId(param.PlayerId);
            SetUnitCardHandle( param.UnitCardHandle );
            SetLabel( param.Label );
            SetExecutorName( param.ExecutorName );
            SetAbilityId( param.AbilityId );
            SetEffectSpan( param.Span );
            SetParam( param.Param );
        }
    }

    /// <summary>
    /// ラベル定義
    /// </summary>
    public class UnitLabelDefine
    {
        public enum SpEffectLabel
        {
            Dummy,
            Trample,                    // 突進(?)
            AttackselectActive,         // 攻撃行動をアタックにする
            NoAttackSelected,           // 攻撃行動変更不能（攻撃してくるかもしれない）
            ForceDuel,                  // 強制デュエル
            NotBlock,                   // ブロック不能
            NoElementAbilitySelected,   // エレメントスキル発動ターンエンドを受けない
            ActiveGuard,                // スキル無効
            Unblockable,                // ブロック不可
            NoTurnstartActiveRefresh,   // スキル再起動不可
            ForceBlock,                 // 強制ブロック
            NowbpGuard,                 // NowBPダメージ軽減
            BpGuard,                    // BP防御
            BounceGuard,                // バウンス無効
            DeathGuard,                 // 死亡無効
            UnableAbilityOverclock,     // アビリティ不能でオーバークロック
            Speedmove,                  // 速攻
            Fortitude,                  // 不屈
            BpGuardByEffect,            // 効果限定BP防御
            DisableAbility,             // 無効
            ExcludeGuard,               // 除外無効
            DestroyGuard,               // 破壊されない
            NotAttack,                  // 攻撃不可
            NotEvolve,                  // 進化先に行けない
            SelectorHack,               // 他のカードが対象に取れない効果（ハッキングとか）
            /// <summary>
            /// Num comes after the last label, so its value equals the count of labels before it:
            /// 25, including Dummy.
            /// </summary>
            Num,
        }
    }
}
