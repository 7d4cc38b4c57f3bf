/*
 * On construction, registers the game module's message stream and then initializes GameManager.
 */
using Alralin.Modules.Game;
using Alralin.Modules.Managers;
using Dortario.MageSDK.Utils;

namespace Alralin.Modules.Tests
{
    public class TestGame
    {
        public TestGame()
        {
            Singleton<GameModule>.Instance.RegisterMessageStream();
            GameManager.Instance.Init();
        }

        public void SendMessage()
        {
        }
    }
}
