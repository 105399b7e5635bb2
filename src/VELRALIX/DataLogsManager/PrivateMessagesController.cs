/*
 * Loads keyed message texts from a data file on Awake and records each message the player
 * receives. Every key/value pair goes into messages, and because the indexer overwrites, a later
 * duplicate key wins; headers and sub-headers are ignored. ReceivePM by key looks up the text and
 * passes it to the three-argument overload, which appends a new PrivateMessage. Receiving the same
 * key twice adds two entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX.DataLogsManager
{
    /// <summary>
    /// Reads Messages.txt on Awake: every key=message pair in a block stores a message under its
    /// key; header lines only group them.
    /// </summary>
    public class PrivateMessagesController : BaseBehaviour
    {
        [System.Serializable]
        public class PrivateMessage
        {
            public string User;
            public string Key;
            public string Text;
        }

        public Dictionary<string, string> messages = new Dictionary<string, string>();
        public List<PrivateMessage> receivedMessages = new List<PrivateMessage>();

        private static PrivateMessagesController _ii = null;

        // Singleton
        public static PrivateMessagesController ii {
            get {
                if (_ii == null) {
                    _ii = (PrivateMessagesController)GameObject.FindObjectOfType(typeof(PrivateMessagesController));
                }
                return _ii;
            }
        }

        void Awake()
        {
            PCParser.ParseDataFile(Paths.ResourcesPath + Paths.MessagesPath, delegate { }, delegate { }, delegate { },
                delegate(string key, PELRINIX.GameData value) { messages[key] = value.ToString(); });
        }

        public void ReceivePM(string user, string pmKey)
        {
            string pm;
            // An unknown key logs a warning and records nothing.
            if (!messages.TryGetValue(pmKey, out pm)) {
                Debug.LogWarning("No private message stored under " + pmKey);
                return;
            }
            ReceivePM(user, pmKey, pm);
        }

        /// <summary>
        /// The text is taken as given and is not checked against messages, so callers can record
        /// text that was never in the file.
        /// </summary>
        public void ReceivePM(string user, string pmKey, string pm)
        {
            PrivateMessage message = new PrivateMessage();
            message.User = user;
            message.Key = pmKey;
            message.Text = pm;
            receivedMessages.Add(message);
            Debug.Log("Private message from " + user + ": " + pm);
        }
    }
}
