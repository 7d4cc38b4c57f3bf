/*
 * Forwards requests for card and joker data to DobModule when the source is Mage. Under Mock or an
 * unknown source, it throws synchronously instead of invoking the callback. Callers therefore need
 * to catch exceptions at the call site, besides checking the callback's error.
 */
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Dob;
using Alralin.Modules.Dob.Data;
using Alralin.Modules.Interfaces;
using System;
using Dortario.MageSDK.Utils;
using System.Collections.Generic;

namespace Alralin.Modules.Managers {
    public class DobManager : IDobManager {
        private DataSource dataSource;

        // singleton
        private static DobManager instance = null;

        private DobManager() {
        }

        // singleton
        public static DobManager Instance {
            get {
                if (instance == null) {
                    instance = new DobManager();
                }
                return instance;
            }
        }

        public DataSource DataSource {
            get {
                return dataSource;
            }
        }
        public void SetSource(DataSource source) {
            dataSource = source;
        }

        #region IDobManager  implementation

        /// <summary>
        /// The list of card ids goes unchanged to DobModule, whose callback delivers an error or a
        /// CardDop. Under Mock, nothing is invoked and the call throws "not supported".
        /// </summary>
        public void GetCardsDop(List<int> cards, Action<Exception, CardDop> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        throw new Exception(this + " DataSource not supported");
                    }

                case DataSource.Mage:
                    {
                        DobModule.Instance.GetCardsDop(cards, callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Works like GetCardsDop for joker ids, returning a JokerJop through the callback. It
        /// throws on Mock and on an unknown source.
        /// </summary>
        public void GetJokersJop(List<int> jokers, Action<Exception, JokerJop> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        throw new Exception(this + " DataSource not supported");
                    }

                case DataSource.Mage:
                    {
                        DobModule.Instance.GetJokersJop(jokers, callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        #endregion
    }
}
