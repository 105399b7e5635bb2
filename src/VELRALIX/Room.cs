using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    /// <summary>
    /// Serializable room component; it runs its own event lists and looks up its walkable grid
    /// among its child objects.
    /// </summary>
    [System.Serializable]
    public class Room : Actions
    {
        /// <summary>
        /// Renaming the room in the inspector registers it again in the defaults table under the
        /// new name.
        /// </summary>
        [OnChanged(Call = "UpdateDefaults")]
        public string roomName;

        [Comment("If true, the actors will be hidden and no movement will be allowed. A special textbox on the middle of the screen appears to handle all the dialogs.", true)]
        public bool DisableMovement;

        [Comment("This will override the UI asignation for puzzle rooms and cvinematics, and will keep usimng the actors UI. Use with careful", true)]
        public bool ignoreTextUI;

        [Comment("Events to execute at demand", true)]
        public List<GameEvent> roomEvents;

        [ShowAttribute, SerializeAttribute, Display(Seq.Last), Comment("Events  to execute when loading the room", true)]
        public List<GameEvent> OnLoadEvents;

        [ShowAttribute, SerializeAttribute, Display(Seq.Last), Comment("Events  to execute Once when loading the room. They will be deleted after execution", true)]
        public List<GameEvent> OnLoadEventsOnce;

        VELRALIX_Grid grid = null;
        [Display(Seq.Fourth)]
        public List<Actor> ActorsInRoom;

        /// <summary>
        /// Keeps one entry per room in VELRALIX_Defaults.ii.Rooms, keyed by its current name. Entries
        /// that point at this room are dropped first, then any entry already holding the new name,
        /// and this room is added last.
        /// </summary>
        public void UpdateDefaults(string roomName) // When the room changed name the defaults are updated 
        {
            if (VELRALIX_Defaults.ii.Rooms.ContainsValue(this)) //if the defaults list contains a copy of this room:
            {
                foreach (string item in new List<string>(VELRALIX_Defaults.ii.Rooms.Keys))
                {
                    if (VELRALIX_Defaults.ii.Rooms[item] == this) // find the instance of this room
                        VELRALIX_Defaults.ii.Rooms.Remove(item); //Remove its copy of the defaults list
                }
            }
            // Dictionary.Add throws on a duplicate key, so an entry under the new name has to go
            // before the Add below.
            if (VELRALIX_Defaults.ii.Rooms.ContainsKey(roomName)) //If the dafaults list contains a copy of this room
            {
                VELRALIX_Defaults.ii.Rooms.Remove(roomName); //delete it
            }
            VELRALIX_Defaults.ii.Rooms.Add(roomName, this); //Save this room in default with its new name
        }

        public Sprite Image
        {
            get { return GetComponent<SpriteRenderer>().sprite; }
        }

        /// <summary>
        /// Adds a "Walkable Area" child with a PolygonCollider2D and a VELRALIX_Grid only when no child
        /// grid exists yet. It then always renames the room after its GameObject and re-registers
        /// it.
        /// </summary>
        public void Reset()
        {
            //Check if there is a walkable area.
            if (gameObject.GetComponentInChildren<VELRALIX_Grid>() == null) //if not: Create one
            {
                roomName = (gameObject.name);
                GameObject go = new GameObject();
                go.transform.parent = transform;
                // Zero local offset lines the walkable area up with the room's origin.
                go.transform.localPosition = Vector3.zero;
                go.name = "Walkable Area";
                go.AddComponent<PolygonCollider2D>();
                go.AddComponent<VELRALIX_Grid>();
            }


            if (gameObject.GetComponent<SpriteRenderer>())
            {
                gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "BackGround";
            }

            roomName = (gameObject.name); //This room's name is this gameObject's name
            UpdateDefaults(roomName); //update defaults with new name
        }

        public void Load()
        {
            Debug.Log("Deprecated, use Roomanager.SetActive Insted");
        }

        public void UnLoad()
        {
           
        }

        /// <summary>
        /// Returns null when no child VELRALIX_Grid exists.
        /// </summary>
        public VELRALIX_Grid FindWalkableArea()
        {
            if (!IsWalkable) return null;
            return GetComponentInChildren<VELRALIX_Grid>();
        }

        public bool IsWalkable
        {
            get
            {
                if (GetComponentInChildren<VELRALIX_Grid>() != null)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Runs the on-demand events in list order and waits for each to finish before the next
        /// starts. Null or disabled entries are skipped. The short wait at the end also runs when
        /// the list is empty.
        /// </summary>
        public override IEnumerator ExecuteAction()
        {
            if (roomEvents != null && roomEvents.Count > 0)
            {
                foreach (GameEvent e in roomEvents)
                {
                    if (e != null && !e.Disable)
                        yield return StartCoroutine(e.IExecute());
                }
            }
            yield return new WaitForSeconds(0.01f);
        }

        public IEnumerator IExecuteOnLoadEvents()
        {
            if (OnLoadEvents != null && OnLoadEvents.Count > 0)
            {
                foreach (GameEvent e in OnLoadEvents)
                {
                    if (e != null && !e.Disable)
                        yield return StartCoroutine(e.IExecute());
                }
            }
            yield return new WaitForSeconds(0.01f);
        }
        /// <summary>
        /// The list is copied and then cleared before any event runs. Each event therefore fires at
        /// most once, even if this coroutine is stopped partway through, and the loop still walks
        /// the original contents.
        /// </summary>
        public IEnumerator IExecuteOnLoadEventsOnce()
        {
            List<GameEvent> OnLoadEventsOnceCopy = OnLoadEventsOnce != null ? new List<GameEvent>(OnLoadEventsOnce) : new List<GameEvent>();
            if (OnLoadEventsOnce != null && OnLoadEventsOnce.Count > 0)
            {
                OnLoadEventsOnce.Clear();
                foreach (GameEvent e in OnLoadEventsOnceCopy)
                {
                    Debug.Log("EventOnce");
                    if (e != null && !e.Disable)
                        yield return StartCoroutine(e.IExecute());
                }
            }
            yield return new WaitForSeconds(0.01f);
        }

        /// <summary>
        /// Returns the first Exit on this object or its children, or null when there is none.
        /// </summary>
        public Exit GetAnyExitOrNew()
        {
            if (GetComponentInChildren<Exit>() != null)
                return GetComponentInChildren<Exit>();
            else return null;
        }
    }
}
