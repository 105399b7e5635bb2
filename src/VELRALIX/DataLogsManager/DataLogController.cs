/*
 * Loads every datalog from a data file on Awake and gives one to the player on request. The parser
 * calls the header callback once per block, which starts a new Datalog and adds it to datalogs,
 * then calls the key/value callback for each pair, which fills the most recently started Datalog.
 * ReceiveDatalog lists a log on the content panel only the first time it is received, but it
 * always selects the log, opens the phablet and sets the reader-open flag in the game state.
 */
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;
using VELRALIX.UI.PhabletPanels;

namespace VELRALIX
{
    /// <summary>
    /// Reads Datalogs.txt on Awake: a header line gives a datalog's ID, its block sets ID, Title,
    /// Body and Username.
    /// </summary>
    public class DataLogController : BaseBehaviour
    {
        [Comment("The phablet panel where received datalogs are listed and read", true)]
        public ContentPanel contentPanel;

        public List<Datalog> datalogs = new List<Datalog>();
        public List<Datalog> receivedDatalogs = new List<Datalog>();

        private static DataLogController _ii = null;

        // Singleton
        public static DataLogController ii {
            get {
                if (_ii == null) {
                    _ii = (DataLogController)GameObject.FindObjectOfType(typeof(DataLogController));
                }
                return _ii;
            }
        }

        void Awake()
        {
            Datalog log = null;
            PCParser.ParseDataFile(Paths.ResourcesPath + Paths.DatalogsPath,
                delegate(string header) {
                    log = new Datalog();
                    // The header is the ID until an "ID" key in the same block replaces it;
                    // GetDatalog matches whichever value was set last.
                    log.ID = header;
                    datalogs.Add(log);
                },
                delegate { }, delegate { },
                delegate(string key, PELRINIX.GameData value) {
                    // Keys other than these four are ignored.
                    switch (key) {
                        case "ID":
                            log.ID = value.ToString();
                            break;
                        case "Title":
                            log.Title = value.ToString();
                            break;
                        case "Body":
                            log.Body = value.ToString();
                            break;
                        case "Username":
                            log.Username = value.ToString();
                            break;
                    }
                });
        }

        /// <summary>
        /// Null when no datalog has that ID.
        /// </summary>
        public Datalog GetDatalog(string id)
        {
            // A linear search; with duplicate IDs the first datalog in file order wins.
            return datalogs.Find(delegate(Datalog d) { return d.ID == id; });
        }

        public void ReceiveDatalog(int index)
        {
            // The index is not checked, so an out-of-range value throws from the List indexer.
            ReceiveDatalog(datalogs[index]);
        }

        /// <summary>
        /// Lists the datalog on the phablet the first time it is received, and opens the reader on it.
        /// </summary>
        public void ReceiveDatalog(Datalog log)
        {
            if (!receivedDatalogs.Contains(log)) {
                receivedDatalogs.Add(log);
                // Only the new log is passed, so logs already on the panel are not passed to it
                // again.
                List<Datalog> received = new List<Datalog>();
                received.Add(log);
                contentPanel.PopulateDataLogs(received);
            }
            contentPanel.leftPanel.ClickedButton(log);
            PhabletGUI.ii.Open();
            VELRALIX_GameState.ii.DATALOG_READER_OPEN = true;
        }
    }
}
