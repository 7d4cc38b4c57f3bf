/*
 * Wraps a GameMessage as event arguments. IEventListener.MessageReceived takes this type, and the
 * message cannot be replaced once constructed.
 */
using System;

namespace Alralin.Modules.Game.Network
{
    public class GameMessageReceived : EventArgs {

        #region Public Methods

        public GameMessageReceived(GameMessage message) {
			this.Message = message;
		}

        #endregion

        #region Public Properties

        public GameMessage Message { get; private set; }

		#endregion

	}
}
