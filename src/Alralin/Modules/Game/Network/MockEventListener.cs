/*
 * Implements IEventListener with members that throw NotImplementedException on any call, so
 * nothing delivered to it is handled.
 */
using Alralin.Modules.Replay.Data;
using System;
using System.Collections.Generic;

namespace Alralin.Modules.Game.Network
{
    public class MockEventListener : IEventListener
    {
        #region Public Methods

        public MockEventListener()
        {
            
        }

        #endregion

        #region IEventListener Methods

        public void MessageReceived(GameMessageReceived message)
        {
            throw new NotImplementedException();
        }

        public void CleanUpEvents()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The setter is private and nothing in this class assigns it, so it reads null.
        /// </summary>
        public List<ReplayHistory> History { get; private set; }

        #endregion
    }
}
