
/*
 * Server task that, when run, reports a direction end for the stored player to the server's action
 * manager. The player number goes into the inherited m_PlayerId field, and Entry and Leave only
 * return true.
 */
namespace Battle.Server
{
    /// <summary>
    /// ディレクションエンド側.
    /// </summary>
    public class ServerTaskDirectionEnd : ServerTaskBase
    {
        public ServerTaskDirectionEnd( int player )
        {
            m_PlayerId = player;
        }

        protected override bool Entry()
        {
            return true;
        }

        protected override bool Exec()
        {
            BattleServer.Instance.ActionManagerServer.OnDirectionEnd( m_PlayerId );
            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
