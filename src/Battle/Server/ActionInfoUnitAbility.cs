/*
 * Describes one unit ability use. It holds who used it, which unit and card, the ability id and
 * efficacy, the affected units with their BP values, the action type, a special effect label, both
 * players' state and the IsUiOff flag. The constructor normalizes optional inputs: null target and
 * BP lists become empty lists, and null player infos stay null. Call forwards the whole object to
 * BattleServer.Instance.Sender.ActionUnitAbility.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;
    using Battle.Server.Ability;

    [Serializable]
    public class ActionInfoUnitAbility : BaseActionInfo
    {
        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitAbility(this);
        }

        /// <summary>
        /// Scalar and enum arguments are stored as given. tarUnitList, tarBpList, self and opponent
        /// may each be null.
        /// </summary>
        public ActionInfoUnitAbility(int player, int abilityId, Ability_Efficacy EfficacyType, ServerPlayerInfo self, ServerPlayerInfo opponent, 
                                     int unitIdx, int cardId, List<ServerUnitInfo> tarUnitList, List<int> tarBpList, Ability_ActionType actionType, 
                                     ServerUnitLabelDefine.SpEffectLabel effectLabel, bool isUiOff)
        {
            m_PlayerIndex = player;
            m_UnitIndex = unitIdx;
            m_AbilityId = abilityId;
            m_EfficacyType = EfficacyType;
            m_CardId = cardId;

            // ターゲットが変更されている場合
            if( tarUnitList != null ){
                // ユニットリストを更新する。
                m_tarUnitList = new List<ServerUnitInfo>( tarUnitList.Count );
                // For two target units, the new list has capacity 2 and holds two new
                // ServerUnitInfo objects built from the entries, in the argument's order.
                for( int index = 0 ; index < tarUnitList.Count ; ++ index ){
                    m_tarUnitList.Add( new ServerUnitInfo( tarUnitList[index] ) );
                }

            // ターゲット変更なし
            }else{
                // 常に空リストを指定しておく。
                m_tarUnitList = new List<ServerUnitInfo>();
            }
            
            // BP変更リストが渡されていたら。
            if( tarBpList != null ){
                //BP変更リストを更新する。
                m_tarBpList = new List<int>( tarBpList );
            }else{
                
                //常に空リストのリストにしておく。
                m_tarBpList = new List<int>();
            }

            // アクションタイプ
            m_ActionType = actionType;
            // 特殊攻撃時の種別
            m_SpEeffectLabel = effectLabel;

            // A null argument leaves SelfPlayer or OppoPlayer null, so readers must check them
            // before use.
            m_SelfPlayer = ( self != null )? new ServerPlayerInfo(self):null;
            m_OppoPlayer = ( opponent != null ) ? new ServerPlayerInfo( opponent ) : null;
            // 演出抑止フラグ
            m_isUiOff = isUiOff;
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int UnitIndex { get { return m_UnitIndex; } }
        public int AbilityId { get { return m_AbilityId; } }
        public Ability_Efficacy EfficacyType { get { return m_EfficacyType; } }
        public int CardId { get { return m_CardId; } }

        /// <summary>
        /// 演出抑止フラグを取得する
        /// </summary>
        public bool IsUiOff { get{ return m_isUiOff; } }

        /// <summary>
        /// ターゲットに選択されたユニットの一覧を取得する。
        /// 存在しない場合は空のリストが取得される。
        /// </summary>
        public List<ServerUnitInfo> TarUnitList{ get{ return m_tarUnitList; } }

        /// <summary>
        /// BPが変更されたターゲットの一覧を取得する。
        /// 存在しない場合は空のリストが取得される。
        /// (変更後のBPが数値め入っている) 
        /// </summary>
        public List<int> TarBpList { get{ return m_tarBpList; } }

        public Ability_ActionType ActionType { get{ return m_ActionType; } }

        public ServerUnitLabelDefine.SpEffectLabel EffectLabel{ get{ return m_SpEeffectLabel; } }



        public ServerPlayerInfo SelfPlayer { get { return m_SelfPlayer; } }
        public ServerPlayerInfo OppoPlayer { get { return m_OppoPlayer; } }

        int m_PlayerIndex;
        int m_UnitIndex;
        int m_AbilityId;
        Ability_Efficacy m_EfficacyType;
        int m_CardId;
        // 演出抑止フラグ
        bool m_isUiOff;

        /// <summary>
        /// ターゲットに選択されたユニットの一覧。
        /// </summary>
        List<ServerUnitInfo> m_tarUnitList;

        /// <summary>
        /// BPの変更リスト
        /// (ターゲットユニットに対応する変更BP数が格納されている）
        /// </summary>
        List<int> m_tarBpList = new List<int>();

        /// <summary>
        /// アビリティを使用したときのアクションタイプ
        /// </summary>
        Ability_ActionType m_ActionType;

        /// <summary>
        /// 特殊効果確認ラベル
        /// </summary>
        ServerUnitLabelDefine.SpEffectLabel m_SpEeffectLabel;



        private ServerPlayerInfo m_SelfPlayer = null;
        private ServerPlayerInfo m_OppoPlayer = null;
    }
}
