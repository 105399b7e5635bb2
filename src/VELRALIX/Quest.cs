/*
 * Holds one quest's name, its progress state and two maps of typed values, Properties and
 * Conditions. QuestManager fills both maps from the data file and compares them to decide when the
 * quest ends.
 */
using System.Collections.Generic;
using UnityEngine;
using PELRINIX;

namespace VELRALIX
{
    /// <summary>
    /// State is k.None, k.Started or k.Completed.
    /// </summary>
    public class Quest
    {
        public string Name;
        public string State;
        public Dictionary<string, GameData> Properties;
        public Dictionary<string, GameData> Conditions;

        public Quest(string name)
        {
            Name = name;
            Initialize();
        }

        /// <summary>
        /// Resets State to k.None and replaces both maps with empty ones, dropping any properties
        /// and conditions set earlier.
        /// </summary>
        public void Initialize()
        {
            State = k.None;
            Properties = new Dictionary<string, GameData>();
            Conditions = new Dictionary<string, GameData>();
        }

        public void Start()
        {
            State = k.Started;
            Debug.Log("Quest started: " + Name);
        }

        public void End()
        {
            State = k.Completed;
            Debug.Log("Quest completed: " + Name);
        }
    }
}
