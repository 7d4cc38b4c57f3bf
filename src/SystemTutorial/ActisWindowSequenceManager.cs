/*
 * Keeps tutorial progress in a lazily created singleton: the loaded step list, the current index
 * and the last vertical window slot. Initialize restores saved progress from PlayerPrefs for a
 * table name, then loads that table's JSON from Resources. ActisWindow reads and advances the
 * index, and Save writes progress back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SystemTutorial
{
    public class ActisWindowSequenceManager
    {
        private int sequenceID = 0;

        private string sequenceTableName = null;

        /// <summary>
        /// Starting slot, used until a step or saved data records another.
        /// </summary>
        private ActisWindowSequence.Y windowPositionY = ActisWindowSequence.Y.LOWER;

        private List<ActisWindowSequence> sequences = new List<ActisWindowSequence>();

        private ActisWindowSequenceManager()
        {
        }

        private static ActisWindowSequenceManager instance = null;

        public static ActisWindowSequenceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ActisWindowSequenceManager();
                }
                return instance;
            }
        }

        public int SequenceID
        {
            get { return sequenceID; }
        }

        public ActisWindowSequence.Y WindowPositionY
        {
            get { return this.windowPositionY; }
        }

        public void Initialize(string sequenceTableName)
        {
            this.sequenceTableName = sequenceTableName;
            // Without a saved key the index resets to 0, but windowPositionY keeps whatever value
            // it already had.
            if (HasKey(sequenceTableName))
            {
                Load(sequenceTableName);
            }
            else
            {
                this.sequenceID = 0;
            }
            TableLoad(sequenceTableName);
        }

        private void TableLoad(string sequenceTableName)
        {
            // Loads Resources/Texts/TutorialSequence/<name> as a TextAsset whose root JSON object
            // carries a sequences array.
            TextAsset jsonDataFile = Resources.Load<TextAsset>("Texts/TutorialSequence/" + sequenceTableName);
            sequences = JsonUtility.FromJson<ActisWindowSequences>(jsonDataFile.text).sequences;
        }

        public ActisWindowSequence GetSequence()
        {
            return sequences[sequenceID];
        }

        public void NextSequence()
        {
            this.sequenceID++;
        }

        public void RecordWindowYPosition(ActisWindowSequence.Y yPosition)
        {
            this.windowPositionY = yPosition;
        }

        /// <summary>
        /// True on the last entry, not past it: with 5 entries this holds from index 4, so the
        /// final step is shown and its tap closes the window; an empty list counts as ended.
        /// </summary>
        public bool IsSequenceEnd()
        {
            return this.sequenceID >= sequences.Count - 1;
        }

        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        private void Load(string key)
        {
            this.sequenceID = PlayerPrefs.GetInt(key);
            // The slot is stored as the enum's name under the table name plus "Position".
            this.windowPositionY = (ActisWindowSequence.Y) Enum.Parse(typeof(ActisWindowSequence.Y), PlayerPrefs.GetString(key + "Position"));
        }

        /// <summary>
        /// Writes both keys, then flushes PlayerPrefs to disk.
        /// </summary>
        public void Save()
        {
            PlayerPrefs.SetInt(sequenceTableName, this.sequenceID);
            PlayerPrefs.SetString(sequenceTableName + "Position", this.windowPositionY.ToString());
            PlayerPrefs.Save();
        }
    }
}
