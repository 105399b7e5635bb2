using System;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;
using PELRINIX;

namespace VELRALIX
{
    /// <summary>
    /// Holds every quest by name. Quests.txt is read on Awake; scripts may add more at run time.
    /// </summary>
    public class QuestManager : BaseBehaviour
    {
        public Dictionary<string, Quest> questList = new Dictionary<string, Quest>();

        private static QuestManager _ii = null;

        // Singleton
        public static QuestManager ii {
            get {
                if (_ii == null) {
                    _ii = (QuestManager)GameObject.FindObjectOfType(typeof(QuestManager));
                }
                return _ii;
            }
        }

        void Awake()
        {
            Quest quest = null;
            Dictionary<string, GameData> target = null;
            QuestParser.ParseDataFile(Paths.ResourcesPath + Paths.QuestsPath,
                delegate(string header) { quest = new Quest(header); },
                delegate(string subHeader) {
                    if (subHeader == k.Conditions)
                        target = quest.Conditions;
                    else if (subHeader == k.Properties)
                        target = quest.Properties;
                    else
                        target = null;
                },
                delegate { }, delegate { },
                delegate { questList[quest.Name] = quest; },
                delegate(string key, GameData value) { target[key] = value; });
        }

        /// <summary>
        /// Null when no quest has that name.
        /// </summary>
        public Quest GetQuest(string name)
        {
            Quest quest;
            questList.TryGetValue(name, out quest);
            return quest;
        }

        /// <summary>
        /// Sets the property; a started quest ends once every condition equals its property
        /// (compared as text, ignoring case, so "true" matches a bool read from the file).
        /// </summary>
        public void UpdateQuest(string quest, string property, GameData data)
        {
            Quest q = GetQuest(quest);
            if (q == null) {
                Debug.LogWarning("No quest named " + quest);
                return;
            }
            q.Properties[property] = data;
            if (q.State != k.Started) {
                return;
            }
            foreach (KeyValuePair<string, GameData> c in q.Conditions) {
                if (!q.Properties.ContainsKey(c.Key) || !string.Equals(q.Properties[c.Key].ToString(), c.Value.ToString(), StringComparison.OrdinalIgnoreCase)) {
                    return;
                }
            }
            q.End();
        }
    }
}
