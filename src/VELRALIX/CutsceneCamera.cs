/*
 * A singleton secondary camera that takes over the view during cutscenes. Enable records its first
 * caller as owner, hides the inventory, moves the camera onto the main camera and sets the game
 * state's CUTSCENE flag. Disable undoes all of that, but only when called with that same owner.
 * Start calls Disable(null), which matches the initially null owner, so the camera begins switched
 * off. The Zoom coroutines step orthographicSize every tick, either down toward a 0.1 floor or up
 * toward the main camera's size.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

namespace VELRALIX {
    public class CutsceneCamera : BaseBehaviour {

        /// <summary>
        /// Owner token. Since its static type is object, Disable compares it to the caller by
        /// reference.
        /// </summary>
        [Show]
        private object currentUser;

        public Inventory inventory;

        [Hide]
        public bool MOVING;

        [Hide]
        public bool SHAKING;

        // Singleton
        private static CutsceneCamera _ii = null;

        /// <summary>
        /// Finds the first CutsceneCamera in the scene and caches it. The search is repeated on
        /// each access until one is found.
        /// </summary>
        public static CutsceneCamera ii {
            get {
                if (_ii == null) {
                    _ii = (CutsceneCamera)GameObject.FindObjectOfType(typeof(CutsceneCamera));
                }
                return _ii;
            }
        }

        /// <summary>
        /// Relies on inventory and VELRALIX_GameState being present, because Disable touches both.
        /// </summary>
        void Start() {
            Disable(null);
        }

        [Show]
        public void AlignWithMainCamera() {
            // Copies size and position so the cutscene view starts identical to the main view.
            cam.orthographicSize = Camera.main.orthographicSize;
            gameObject.transform.position = Camera.main.transform.position;
        }

        /// <summary>
        /// Looks up the Camera component again on every access.
        /// </summary>
        public Camera cam {
            get {
                return gameObject.GetComponent<Camera>();
            }
        }

        [Show]
        public void Enable(object owner) { //HACK: Awful awful logic
            // A later Enable from another owner still runs the rest of this method but does not
            // take ownership, so only the first owner can Disable.
            if (currentUser == null) {
                currentUser = owner;
            } 

            inventory.Hide();

            if (ii) {
                transform.position = Camera.main.transform.position;
            } // else just leave it where it is

            cam.enabled = true;
            VELRALIX_GameState.ii.CUTSCENE = true;
        }

        [Show]
        public void Disable(object owner) {
            // With a mismatched owner the camera stays enabled and CUTSCENE stays true.
            if (owner != currentUser) {
                Debug.LogWarning( owner + " is trying to close the cutscene camera, but only " + currentUser + " has permission to do so at the moment");
                return;
            }

            inventory.Show();

            currentUser = null;

            cam.enabled = false;
            transform.position = Camera.main.transform.position;

            VELRALIX_GameState.ii.CUTSCENE = false;
        }

        public void Stop() {
            StopPan();
            StopZoom();
        }

        public void StopPan() {

        }

        public void StopZoom() {


        }

        public IEnumerator PanTo(Vector2 destination, float speed) {
            yield return new WaitForSeconds(.01f);
        }

        public IEnumerator PanTo(Transform destination, float speed) {
            yield return new WaitForSeconds(.01f);
        }

        public IEnumerator Zoom(float speed) {
            // The sign is flipped, so a positive argument zooms in and a negative one zooms out.
            // Example: speed 2 becomes -2, and each 0.01 s the size drops by 0.02 until it is 0.1
            // or less. Zooming out stops once the size reaches the main camera's size, possibly
            // overshooting by one step.
            speed = -speed;

            if (speed > 0) {
                while (cam.orthographicSize < Camera.main.orthographicSize) {
                    cam.orthographicSize += speed *0.01f;
                    yield return new WaitForSeconds(.01f);
                }
            } else { //Zoom In
                while (cam.orthographicSize > .1f) { //min Zoom In size
                    cam.orthographicSize += speed*0.01f;
                    yield return new WaitForSeconds(.01f);
                }
            }
            
        }

        /// <summary>
        /// Steps by the full speed each tick rather than speed×0.01, and also stops when time runs
        /// out. Time is reduced by 0.01 per step, so time 0.5 allows at most 50 steps.
        /// </summary>
        public IEnumerator Zoom(float speed, float time) {
            speed = -speed;

            if (speed > 0) {
                while (cam.orthographicSize < Camera.main.orthographicSize && time > 0) {
                    cam.orthographicSize += speed;
                    time -= .01f;
                    yield return new WaitForSeconds(.01f);
                }
            } else { //Zoom In
                while (cam.orthographicSize > .1f && time > 0) { //min Zoom In size
                    cam.orthographicSize += speed;
                    time -= .01f;
                    yield return new WaitForSeconds(.01f);
                }
            }

        }

        /// <summary>
        /// Waiting for end of frame before each step limits it to roughly one step per frame,
        /// whatever the tiny WaitForSeconds is.
        /// </summary>
        public IEnumerator ZoomOutToDefault(float speed) {
            speed = -speed;

            if (speed > 0) {
                while (cam.orthographicSize < Camera.main.orthographicSize) {
                    yield return new WaitForEndOfFrame();
                    cam.orthographicSize += speed;
                    yield return new WaitForSeconds(.001f);
                }
            } else { //Zoom In
                while (cam.orthographicSize > .1f) { //min Zoom In size
                    yield return new WaitForEndOfFrame();
                    cam.orthographicSize += speed;
                    yield return new WaitForSeconds(.001f);
                }
            }
        }

        [Show]
        public void CloseOn(BaseObject obj) {
            transform.position = obj.transform.position;
        }

    }//class
}
