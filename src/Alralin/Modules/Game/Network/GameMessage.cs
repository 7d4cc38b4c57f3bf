/*
 * Plain data holder for one game message: an opcode, its raw string payload and a CRC string, all
 * settable after construction.
 */
namespace Alralin.Modules.Game.Network
{
    public class GameMessage {
		
        #region Public Methods

        public GameMessage() {

		}

        #endregion

        #region Public Properties

        public int OpCode { get; set; }
		public string RawData { get; set; }
        public string CRC { get; set; }

		#endregion

	}
}
