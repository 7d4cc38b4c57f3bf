/*
 * Names one player's affected units by index together with that player's field state, and forwards
 * itself to the sender's ActionUnitDeactivate when Call runs.
 */
namespace Battle.Server
{
    [System.Serializable]
    public class ActionInfoUnitDeactivate : BaseActionInfo
    {
        private int m_PlayerIndex = 0;
        private System.Collections.Generic.List<int> m_UnitIndexes =
            new System.Collections.Generic.List<int>();
        private ServerFieldInfo m_FieldInfo = null;

        public ActionInfoUnitDeactivate(int player, System.Collections.Generic.List<int> indexes, ServerFieldInfo field)
        {
            m_PlayerIndex = player;
            // The indexes are copied into a new list and the field is rebuilt as a new
            // ServerFieldInfo. A null indexes list throws here.
            m_UnitIndexes.AddRange(indexes);
            m_FieldInfo = new ServerFieldInfo(field);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public System.Collections.Generic.List<int> UnitIndexes { get { return m_UnitIndexes; } }
        public ServerFieldInfo FieldInfo { get { return m_FieldInfo; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionUnitDeactivate(this);
        }
    }
}
