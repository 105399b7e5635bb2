using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    /// <summary>
    /// Saves the active room and every registered object's position and state as JSON to
    /// "slot.json" in the working folder.
    /// </summary>
    public class SaveSystem : BaseBehaviour
    {
        private static SaveSystem _ii = null;

        // Singleton
        public static SaveSystem ii {
            get {
                if (_ii == null) {
                    _ii = (SaveSystem)GameObject.FindObjectOfType(typeof(SaveSystem));
                }
                return _ii;
            }
        }

        public void SaveState(string slot)
        {
            SavedGameData data = new SavedGameData { SerializedObjects = new List<SerializedVELRALIXBaseObject>() };
            data.ActiveRoom = new SerializedVELRALIXRoom { isRoom = true, uniqueName = RoomManager.ii.ActiveRoom.roomName };
            foreach (BaseObject obj in VELRALIX_Defaults.ii.interactiveObjects.Values) {
                Vector3 position = obj.transform.position;
                SerializedVELRALIXBaseObject saved = new SerializedVELRALIXBaseObject { UniqueName = obj.UniqueName, position_x = position.x, position_y = position.y, position_z = position.z };
                InteractiveObject io = obj.GetComponent<InteractiveObject>();
                if (io != null) {
                    saved.interactiveObject = new SerializedVELRALIXInteractiveObject {
                        isInteractiveObject = true,
                        State = io.State,
                        Examinable = io.examinable ? new SerializedVELRALIXExaminable { isExaminable = true } : null,
                        Usable = io.usable ? new SerializedVELRALIXUsable { isUsable = true } : null,
                        Openable = io.openable ? new SerializedVELRALIXOpenable { isOpenable = true } : null,
                        Container = io.container ? new SerializedVELRALIXContainer { isContainer = true } : null,
                        Lockable = io.lockable ? new SerializedVELRALIXLockable { isLockable = true } : null,
                        Talkable = io.talkable ? new SerializedVELRALIXTalkable { isTakeable = true } : null,
                        Exit = io.exit ? new SerializedVELRALIXExit { isExit = true } : null,
                        Takeable = io.takeable ? new SerializedVELRALIXTakeable { isTakeable = true } : null,
                        Combinable = io.combinable ? new SerializedVELRALIXCombinable { isCombinable = true } : null
                    };
                }
                data.SerializedObjects.Add(saved);
            }
            File.WriteAllText(slot + ".json", JsonConvert.SerializeObject(data, Formatting.Indented));
            Debug.Log("Game saved: " + slot);
        }

        /// <summary>
        /// Objects no longer registered under their saved name are skipped.
        /// </summary>
        public void LoadState(string slot)
        {
            SavedGameData data = JsonConvert.DeserializeObject<SavedGameData>(File.ReadAllText(slot + ".json"));
            RoomManager.ii.StartCoroutine(RoomManager.ii.ISetActiveRoom(VELRALIX_Defaults.ii.Rooms[data.ActiveRoom.uniqueName]));
            foreach (SerializedVELRALIXBaseObject saved in data.SerializedObjects) {
                BaseObject obj;
                if (!VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(saved.UniqueName, out obj)) continue;
                obj.transform.position = new Vector3(saved.position_x, saved.position_y, saved.position_z);
                if (saved.interactiveObject != null) {
                    obj.GetComponent<InteractiveObject>().SwitchState(saved.interactiveObject.State);
                }
            }
            Debug.Log("Game loaded: " + slot);
        }
    }
}
