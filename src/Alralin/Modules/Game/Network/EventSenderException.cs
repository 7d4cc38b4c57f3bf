/*
 * Carries an error message and the exception behind it as event arguments. It is the payload type
 * of MockEventSender's OnError event.
 */
using System;

namespace Alralin.Modules.Game.Network
{
    public class EventSenderException : EventArgs {

        #region Public Methods

        public EventSenderException(string message, Exception exception)
        {
            this.Message = message;
            this.Exception = exception;
        }

        #endregion

        #region Public Properties

        public string Message { get; private set; }
        public Exception Exception { get; private set; }
        /// <summary>
        /// Only Message appears in the returned string, so the wrapped Exception and its stack
        /// trace must be logged separately.
        /// </summary>
        public override string ToString()
        {
            return string.Format ("[EventSenderException] Message: {0}", this.Message);
        }

        #endregion
    }
}
