/*
 * Holds the data of a saved game: the active room plus a list of saved objects, each with a unique
 * name, a position stored as three floats and a record of its interactive parts. The types only
 * carry fields; Clear is the only behaviour.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VELRALIX
{
    [System.Serializable]
    public class SavedGameData
    {
        public SerializedVELRALIXRoom ActiveRoom;
        public List<SerializedVELRALIXBaseObject> SerializedObjects;

        /// <summary>
        /// Clear all Objects
        /// </summary>
        public void Clear () {
            // Needs SerializedObjects to be non-null, or this throws. ActiveRoom is not reset.
            SerializedObjects.Clear ();
        }
    }

    [System.Serializable]
    public class SerializedVELRALIXBaseObject
    {
        public string UniqueName;
        /// <summary>
        /// Private and without SerializeField, so Unity's serializer and Json.NET's default
        /// settings skip it.
        /// </summary>
        private bool isInteractiveObject;
        public SerializedVELRALIXInteractiveObject interactiveObject;

        /// <summary>
        /// Position is kept as separate x, y, z floats.
        /// </summary>
        public float position_x;
        public float position_y;
        public float position_z;
    }

    // everything an InteractiveObject can be 
    [System.Serializable]
    public class SerializedVELRALIXInteractiveObject
    {
        public bool isInteractiveObject;

        public ObjectStates State;

        /// <summary>
        /// Holds one field per kind of interactive part.
        /// </summary>
        public SerializedVELRALIXActor Actor;
        public SerializedVELRALIXDialogue Dialogue;
        public SerializedUAENPC NPC;
        public SerializedVELRALIXRoom Room;
        public SerializedVELRALIXExaminable Examinable;
        public SerializedVELRALIXUsable Usable;
        public SerializedVELRALIXOpenable Openable;
        public SerializedVELRALIXContainer Container;
        public SerializedVELRALIXLockable Lockable;
        public SerializedVELRALIXTalkable Talkable;
        public SerializedVELRALIXExit Exit;
        public SerializedVELRALIXTakeable Takeable;
        public SerializedVELRALIXCombinable Combinable;
    }

    // VELRALIXRoom Save
    [System.Serializable]
    public class SerializedVELRALIXRoom
    {
        public bool    isRoom;
        public string  uniqueName;
    }
}
