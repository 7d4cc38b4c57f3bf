/*
 * Turns one agent entry from a parsed SimpleJSON node into a read-only IAgent. The constructor
 * copies the id, name, characteristic and three icon file names into fields once, and getter-only
 * properties expose them.
 */
using Alralin.Modules.Data.interfaces;
using SimpleJSON;

namespace Alralin.Modules.Data.Mock
{
    public class MockAgent : IAgent
    {
        private int id;
        private string name;
        private string characteristic;
        private string iconFilename;
        private string faceIconFileName;
        private string deckListIconFileName;

        /// <summary>
        /// The JSON keys do not match the property names: agentIconFileName feeds IconFilename,
        /// agentFaceIconFileName feeds FaceIconFileName, and agentDeckListIconFileName feeds
        /// DeckListIconFileName.
        /// </summary>
        public MockAgent(JSONNode data)
        {
            id = data["id"].AsInt;
            name = (string)data["name"];
            characteristic = data["characteristic"];
            iconFilename = data["agentIconFileName"];
            faceIconFileName = data["agentFaceIconFileName"];
            deckListIconFileName = data["agentDeckListIconFileName"];
        }

        public int Id { get { return id; } }
        public string Name { get { return name; } }
        public string Characteristic { get { return characteristic; } }
        public string IconFilename { get { return iconFilename; } }
        public string FaceIconFileName { get { return faceIconFileName; } }
        public string DeckListIconFileName { get { return deckListIconFileName; } }
    }
}
