/*
 * Collects the active room's name and, for every object registered in
 * VELRALIX_Defaults.interactiveObjects, its world position, its InteractiveObject state and a flag
 * object for each enabled capability. It then writes all of it as indented JSON to the slot name
 * plus ".json". LoadState reads that file back, starts the room change as a coroutine on
 * RoomManager, then finds each saved object by UniqueName and restores its position and state. The
 * instance itself is found lazily through ii.
 */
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
        /// <summary>
        /// Cache behind ii; it stays null until a read of ii finds an instance.
        /// </summary>
        private static SaveSystem _ii = null;

        // Singleton
        public static SaveSystem ii {
            get {
                // Searches the scene only while the cache is empty or holds a destroyed object,
                // which Unity's == reports as null. With no SaveSystem in the scene, ii returns
                // null and every read searches again.
                if (_ii == null) {
                    _ii = (SaveSystem)GameObject.FindObjectOfType(typeof(SaveSystem));
                }
                return _ii;
            }
        }

        /// <summary>
        /// SaveState("slot1") writes "slot1.json" relative to the process working folder, replacing
        /// an earlier file of that name.
        /// </summary>
        public void SaveState(string slot)
        {
            SavedGameData data = new SavedGameData();
            data.SerializedObjects = new List<SerializedVELRALIXBaseObject>();
            data.ActiveRoom = new SerializedVELRALIXRoom();
            data.ActiveRoom.isRoom = true;
            // Only the room's name is stored, and LoadState maps it back through
            // VELRALIX_Defaults.Rooms, so the name must still be a key there.
            data.ActiveRoom.uniqueName = RoomManager.ii.ActiveRoom.roomName;
            foreach (BaseObject obj in VELRALIX_Defaults.ii.interactiveObjects.Values) {
                Vector3 position = obj.transform.position;
                SerializedVELRALIXBaseObject saved = new SerializedVELRALIXBaseObject();
                saved.UniqueName = obj.UniqueName;
                saved.position_x = position.x;
                saved.position_y = position.y;
                saved.position_z = position.z;
                // Objects without an InteractiveObject keep interactiveObject null, and LoadState
                // then restores only their position.
                InteractiveObject io = obj.GetComponent<InteractiveObject>();
                if (io != null) {
                    SerializedVELRALIXInteractiveObject state = new SerializedVELRALIXInteractiveObject();
                    state.isInteractiveObject = true;
                    state.State = io.State;
                    // An enabled capability gets an object holding just its flag, and a disabled
                    // one stays null. None of the capability's own data is stored, and LoadState
                    // reads none of these flags back.
                    if (io.examinable) {
                        state.Examinable = new SerializedVELRALIXExaminable();
                        state.Examinable.isExaminable = true;
                    }
                    if (io.usable) {
                        state.Usable = new SerializedVELRALIXUsable();
                        state.Usable.isUsable = true;
                    }
                    if (io.openable) {
                        state.Openable = new SerializedVELRALIXOpenable();
                        state.Openable.isOpenable = true;
                    }
                    if (io.container) {
                        state.Container = new SerializedVELRALIXContainer();
                        state.Container.isContainer = true;
                    }
                    if (io.lockable) {
                        state.Lockable = new SerializedVELRALIXLockable();
                        state.Lockable.isLockable = true;
                    }
                    if (io.talkable) {
                        state.Talkable = new SerializedVELRALIXTalkable();
                        state.Talkable.isTakeable = true;
                    }
                    if (io.exit) {
                        state.Exit = new SerializedVELRALIXExit();
                        state.Exit.isExit = true;
                    }
                    if (io.takeable) {
                        state.Takeable = new SerializedVELRALIXTakeable();
                        state.Takeable.isTakeable = true;
                    }
                    if (io.combinable) {
                        state.Combinable = new SerializedVELRALIXCombinable();
                        state.Combinable.isCombinable = true;
                    }
                    saved.interactiveObject = state;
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
            // The room change runs as a coroutine over later frames, while the loop below moves
            // the objects at once, within this call.
            RoomManager.ii.StartCoroutine(RoomManager.ii.ISetActiveRoom(VELRALIX_Defaults.ii.Rooms[data.ActiveRoom.uniqueName]));
            foreach (SerializedVELRALIXBaseObject saved in data.SerializedObjects) {
                BaseObject obj;
                if (!VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(saved.UniqueName, out obj)) continue;
                obj.transform.position = new Vector3(saved.position_x, saved.position_y, saved.position_z);
                if (saved.interactiveObject != null) {
                    // Assumes the object still carries an InteractiveObject. Otherwise
                    // GetComponent gives null and this call throws.
                    obj.GetComponent<InteractiveObject>().SwitchState(saved.interactiveObject.State);
                }
            }
            Debug.Log("Game loaded: " + slot);
        }
    }
}
