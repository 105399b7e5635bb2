/*
 * A singleton that switches which room the main camera shows and places actors into it.
 * ISetActiveRoom stops the old room's particles and plays the new room's, moves the main camera
 * onto the room and re-aligns the cutscene camera. It then hands the room's grid to the walkable
 * area and runs the room's load events in sequence. Start runs this once with the
 * inspector-assigned ActiveRoom, so previous and new room are the same at startup.
 * MoveActorToActiveRoom places an actor at an exit's sweet spot plus an offset and updates room
 * membership lists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

namespace VELRALIX {
    public class RoomManager : BaseBehaviour {

        [Comment(" Is the room where the main camera is at.", true)]
        [Show]
        public Room ActiveRoom;

        [Comment("The Text component where the text will be drawn when using the Cinematic room", true)]
        public Text CinematicRoomActorSpeechUI;

        [Comment("The Text component where the text will be drawn when using the puzzle room", true)]
        public Text PuzzleRoomActorSpeechUI;

        [Comment("The Text component where the speech will be drawn when in a room tha hides actors or for an actor that doesn't have a Speech Text UI attached", true)]
        public Text SharedSpeechUI;

        // Singleton
        private static RoomManager _ii = null;

        public static RoomManager ii {
            get {
                if (_ii == null) {
                    _ii = (RoomManager)GameObject.FindObjectOfType(typeof(RoomManager));
                }
                return _ii;
            }
        }

        void Start() {
            StartCoroutine(ISetActiveRoom(ActiveRoom));
        }

        /// <summary>
        /// ActiveRoom is replaced before anything else, so previousRoom must already be set. At
        /// startup it equals room, so the same particle system is stopped and then played again.
        /// </summary>
        public IEnumerator ISetActiveRoom(Room room) {
            Room previousRoom = ActiveRoom;
            ActiveRoom = room;

            ParticleSystem previousParticles = previousRoom.GetComponentInChildren<ParticleSystem>();
            if (previousParticles) {
                previousParticles.Stop();
            }

            ParticleSystem activeParticles = ActiveRoom.GetComponentInChildren<ParticleSystem>();
            if (activeParticles) {
                activeParticles.Play();
            }

            Camera.main.transform.position = room.transform.position;
            CutsceneCamera.ii.AlignWithMainCamera();

            VELRALIX_Grid grid = ActiveRoom.GetComponentInChildren<VELRALIX_Grid>();
            WalkableArea.ii.SetGrid(grid);

            // The regular load events finish completely before the load-once events start.
            yield return StartCoroutine(room.IExecuteOnLoadEvents());
            yield return StartCoroutine(room.IExecuteOnLoadEventsOnce());
        }

        public void MoveActorToActiveRoom(Actor actor, Exit exit, Vector2 offset) {
            if (exit == null) {
                Debug.LogWarning("No Exit defined in MoveActorToActiveView...Aborting!");
                return;
            }

            // The Vector2 offset is cast with z = 0, so only x and y shift from the sweet spot.
            actor.transform.position = exit.interactiveObject.SweetSpot;
            actor.transform.position += (Vector3)offset;

            // The actor is removed from its old room's list only if present, then added to
            // ActiveRoom rather than to any room tied to the exit. If the actor was already in
            // ActiveRoom, it is removed and re-added, so no duplicate appears.
            if (actor.CurrentRoom != null && actor.CurrentRoom.ActorsInRoom.Contains(actor)) {
                actor.CurrentRoom.ActorsInRoom.Remove(actor);
            }

            actor.CurrentRoom = ActiveRoom;
            ActiveRoom.ActorsInRoom.Add(actor);

            // In rooms with DisableMovement the actor's sprites are hidden.
            if (ActiveRoom.DisableMovement) {
                actor.RenderSprites(false);
            } else {
                actor.RenderSprites(true);
            }
        }

        /// <summary>
        /// x and y are fractions of the room image, with (0,0) at the bottom-left and (1,1) at the
        /// top-right, measured from the room's transform position. Example: centre (10,0), image
        /// 20×10 gives left 0 and bottom -5, so x 0.25, y 0.5 returns (5,0).
        /// </summary>
        public Vector2 GetRelativeCoordinates(Room room, float x, float y) {
            Vector2 roomCenter = room.transform.position;
            float left = roomCenter.x - room.Image.bounds.extents.x;
            float relativeX = left + room.Image.bounds.size.x * x;
            float bottom = roomCenter.y - room.Image.bounds.extents.y;
            float relativeY = bottom + room.Image.bounds.size.y * y;
            return new Vector2(relativeX, relativeY);
        }
    }
}
