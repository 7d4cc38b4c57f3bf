/*
 * Carries only the battle result, and when BattleServerActionManager calls it from the head of its
 * queue, it forwards itself to the sender's ActionResultEnd.
 */
namespace Battle.Server
{
    /// <summary>
    /// バトル終了のアクション情報
    /// </summary>
    [System.Serializable]
    public class ActionInfoResultEnd : BaseActionInfo
    {
        private Result m_Result;
        public ActionInfoResultEnd(Result result)
        {
            m_Result = result;
        }
        public Result Result { get { return m_Result; } }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionResultEnd(this);
        }
    }
}
