/*
 * Lists the unit indexes bounced on the self and opponent sides, with optional player infos for
 * each side. Call forwards it to BattleServer.Instance.Sender.ActionUnitBounce.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ActionInfoUnitBounce : BaseActionInfo
    {
        public ActionInfoUnitBounce(List<int> selfUnitIndexes, List<int> OpponentUnitIndexes, ServerPlayerInfo self, ServerPlayerInfo opponent)
        {
            // AddRange copies the index values, so both lists must be non-null; an empty list
            // means no unit on that side.
            m_SelfUnitIndexes.AddRange(selfUnitIndexes);
            m_OpponentUnitIndexes.AddRange(OpponentUnitIndexes);
            // A null player info is kept as null, so SelfPlayerInfo or OpponentPlayerInfo can
            // return null.
            m_SelfPlayerInfo = ( self != null )? new ServerPlayerInfo(self):null;
            m_OpponentPlayerInfo = ( opponent != null )? new ServerPlayerInfo(opponent):null;
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitBounce(this);
        }

        public List<int> SelfUnitIndexes { get { return m_SelfUnitIndexes; } }
        public List<int> OpponentUnitIndexes { get { return m_OpponentUnitIndexes; } }
        public ServerPlayerInfo SelfPlayerInfo { get { return m_SelfPlayerInfo; } }
        public ServerPlayerInfo OpponentPlayerInfo { get { return m_OpponentPlayerInfo; } }

        List<int> m_SelfUnitIndexes = new List<int>();
        List<int> m_OpponentUnitIndexes = new List<int>();
        ServerPlayerInfo m_SelfPlayerInfo = null;
        ServerPlayerInfo m_OpponentPlayerInfo = null;
    }
}
