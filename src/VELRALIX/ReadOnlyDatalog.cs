/*
 * Serializable record of a datalog's ID, title, body text and username, with the body edited as a
 * paragraph.
 */
using UnityEngine;
using Vexe.Runtime.Types;
namespace VELRALIX
{
    [System.Serializable]
    public class ReadOnlyDatalog
    {
        [Vexe.Runtime.Types.Serialize]
        public string ID;
        [Vexe.Runtime.Types.Serialize]
        public string Title;
        [Vexe.Runtime.Types.Serialize]
        [Paragraph]
        public string Body;
        [Vexe.Runtime.Types.Serialize]
        public string Username;
    }
}
