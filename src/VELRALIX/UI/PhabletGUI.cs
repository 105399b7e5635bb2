/*
 * Shows or hides the phablet's canvas and keeps VELRALIX_GameState.PHABLET_OPEN matching it; Close
 * also clears DATALOG_READER_OPEN. The instance is found lazily through ii, which searches the
 * scene again on each read while none exists.
 */
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    public class PhabletGUI : BaseBehaviour
    {
        [Comment("The phablet's canvas, shown on Open and hidden on Close", true)]
        public Canvas canvas;

        private static PhabletGUI _ii = null;

        // Singleton
        public static PhabletGUI ii {
            get {
                if (_ii == null) {
                    _ii = (PhabletGUI)GameObject.FindObjectOfType(typeof(PhabletGUI));
                }
                return _ii;
            }
        }

        public void Open()
        {
            canvas.enabled = true;
            VELRALIX_GameState.ii.PHABLET_OPEN = true;
        }

        /// <summary>
        /// Closing the phablet also closes the datalog reader, which releases a waiting DataCube.
        /// </summary>
        public void Close()
        {
            canvas.enabled = false;
            VELRALIX_GameState.ii.PHABLET_OPEN = false;
            // Cleared even when the reader was never opened, so callers need not check first.
            VELRALIX_GameState.ii.DATALOG_READER_OPEN = false;
        }
    }
}
