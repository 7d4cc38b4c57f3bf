/*
 * Root wrapper needed because JsonUtility cannot parse a bare top-level array.
 */
using System;
using System.Collections.Generic;

namespace SystemTutorial
{
    [Serializable]
    public class ActisWindowSequences
    {
        public List<ActisWindowSequence> sequences;
    }
}
