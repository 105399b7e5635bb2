/*
 * Defines serializable GameEvent subclasses that act as the steps of a cutscene: actor speech,
 * looks, walks and visibility, camera pans and zooms, fades, room cuts, animator triggers and
 * quest updates. Each step overrides IExecute as a coroutine, usually runs nested coroutines on
 * CutsceneController.ii and waits for them, and sets isDone when it finishes; callers such as
 * SimultaneousEvents poll that flag. Camera steps move or resize the cutscene camera through
 * CutsceneCamera.ii. Most actor steps use the player when no actor is set. CutScene and
 * CutSceneScript wrap whole sequences, enabling the cutscene camera before the steps and disabling
 * it afterwards.
 */
using UnityEngine;
using System.Collections;
using VELRALIX;
using PELRINIX;
using Vexe.Runtime.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace VELRALIX {
    /// <summary>
    /// An event where the Player says something
    /// </summary>
    [System.Serializable]
	public class ActorSay : GameEvent {

        /// <summary>
        /// Blocks until the actor's ISay coroutine, started on CutsceneController.ii, completes, so
        /// isDone becomes true only after the line has finished rather than when it starts.
        /// </summary>
        public override IEnumerator IExecute() {
            if (actor == null)
                actor = VELRALIX_Player.ii;
                
            yield return CutsceneController.ii.StartCoroutine(actor.ISay(message));
            isDone = true;
		}

        /// <summary>
        /// Optional speaker; when left null the player is used, and that reference is written back
        /// into this field.
        /// </summary>
        public Actor actor;

        [ParagraphAttribute]
        public string message;
		
    }


    /// <summary>
    /// Make an actor look at an object. If no actor specified, make the player look at it.
    /// </summary>
    [System.Serializable]
    public class LookAt : GameEvent {

        /// <summary>
        /// The turn happens at once; the 0.1 second wait afterwards lets it show for a moment
        /// before isDone lets the next event start.
        /// </summary>
        public override IEnumerator IExecute() {

            if (actor == null)
                actor = VELRALIX_Player.ii;
                
            actor.LookAt(obj);

            yield return new WaitForSeconds(0.1f);
            isDone = true;
        }

        public Actor actor;
		public BaseObject obj;
    }

    /// <summary>
    /// Change visibility of bodyparts of an actor.
    /// </summary>
    [System.Serializable]
    public class ActorVisibility : GameEvent {

        [Comment("Vhange actor's various visibility settings. If no actor specified, uses the player", true)]
        public Actor actor;
        public bool hideBody;
        public bool hideHead;
        [fSlider(1f, 10f)]
        public float zoom;
        public bool flip;

        /// <summary>
        /// All settings are applied in a single pass, and isDone is set before the short wait, so a
        /// caller polling the flag can continue almost at once.
        /// </summary>
        public override IEnumerator IExecute() {
            if (actor == null)
                actor = VELRALIX_Player.ii;

            var originalZoom = actor.transform.localScale.x;

            SpriteRenderer actorBody = null;
            SpriteRenderer actorHead = null;

            // Each renderer reference stays null when the actor has none, so the checks below skip
            // it instead of throwing, and actors with only a body or only a head still work.
            if (actor.bodySpriteRenderer != null) {
                actorBody = actor.bodySpriteRenderer;
            }
            
            if (actor.headSpriteRenderer != null) {
                actorHead = actor.headSpriteRenderer;
            }

            // Each renderer is set explicitly either way, so the event also restores a part that
            // an earlier event hid.
            if (hideHead && actorHead) actorHead.enabled = false;
            else if (!hideHead && actorHead) actorHead.enabled = true;

            if (hideBody && actorBody) actorBody.enabled = false;
            else if (!hideBody && actorBody) actorBody.enabled = true;

            // originalZoom is only the current x scale, and when zoom differs the whole scale is
            // multiplied rather than replaced. Example: scale 1.5 with zoom 2 becomes 3, while
            // zoom 1.5 on the same actor leaves it at 1.5.
            if (zoom != originalZoom) {
                actor.gameObject.transform.localScale = actor.gameObject.transform.localScale * zoom;
            } 
            
            isDone = true;
            yield return new WaitForSeconds(0.01f);            
        }
    }

    /// <summary>
    /// Change an AnimatorTrigger
    /// </summary>
    [System.Serializable]
    public class Animate : GameEvent {
        [Comment("The animator to be animated", true)]
        public Animator animator;
        [Comment("The Trigger that will be triggered on the specified animator.", true)]
        public string trigger;
        [Comment("Should we wait until the animation is done to continue?", true)]
		public bool waitEnd;
        [VisibleWhen("waitEnd")]
        [Comment("The animation state we need to hit for the animation to be considered ended", true)]
        public string endingState;
		
        /// <summary>
        /// Fires the trigger, optionally waits for a named state, then clears the trigger; without
        /// an animator it only logs a warning and reports done.
        /// </summary>
        public override IEnumerator IExecute() {
            if (animator == null){
                Debug.LogWarning("No animator set for ANIMATE Event. Aborting!");
                isDone = true;
                yield break;
            }

            animator.SetTrigger(trigger);

            // Waiting is skipped when endingState is empty or a single space, even if waitEnd is
            // on.
            if (waitEnd && endingState != string.Empty && endingState != " ") {
                // Polls layer 0 every 0.1 seconds, comparing the hash of the current state's short
                // name with the hash of endingState.
                while(animator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash(endingState)){
                    yield return new WaitForSeconds(0.1f);
                }
            }

            yield return new WaitForSeconds(0.1f);
                       
            // ResetTrigger clears the trigger if the animator has not consumed it, so it does not
            // stay set and fire a transition later.
            animator.ResetTrigger(trigger);
            isDone = true;
        }
    }

    /// <summary>
    /// Closes the camera on an object by zooming in. Optionaly you can set it to zoom out to simulate a little cinematic effect.
    /// </summary>
    [System.Serializable]
    public class CloseOn_w : GameEvent {
        public BaseObject Object;
        public enum ZoomType {ZoomInOut, ZoomIn, ZoomOut}
        public ZoomType zoomType = ZoomType.ZoomInOut;
        [Comment("amoout to wait after zooming in", true)]
		public float waitTime;
        [Comment("If > 0, it will zoom progresivly while waiting for the wait time. a low value is recommended", true)]
        public float cinematicZoom;
        /// <summary>
        /// Zooming in centers the cutscene camera on the object and sets its orthographic size to
        /// half the object's height, taken from its SpriteRenderer, its own Collider2D or a child
        /// Collider2D, in that order; with none of them the size is 0. Zooming out puts the camera
        /// back at Camera.main's position and size.
        /// </summary>
        public override IEnumerator IExecute() {
            isDone = false;  
            Camera c = CutsceneCamera.ii.GetComponent<Camera>();
            GameObject go = Object.gameObject;

            // Read before any change so the zoom out branch can restore the main camera's size.
            float _originalOrtoSize = Camera.main.orthographicSize;

            if (zoomType == ZoomType.ZoomIn || zoomType == ZoomType.ZoomInOut) {
                c.transform.localPosition = go.transform.position;

                float _osize = 0;
                if (go.GetComponent<SpriteRenderer>() != null) {
                    _osize = go.GetComponent<SpriteRenderer>().bounds.size.y/2;
                } else if (go.GetComponent<Collider2D>() != null) {
                    _osize = go.GetComponent<Collider2D>().bounds.size.y/2;
                } else if (go.GetComponentInChildren<Collider2D>() != null ) {
                     _osize = go.GetComponentInChildren<Collider2D>().bounds.size.y/2;
                }

                c.orthographicSize = _osize;

                // Each step shrinks the size by cinematicZoom/100 and takes 0.01 from waitTime.
                // Example: waitTime 0.5 and cinematicZoom 1 give about 50 steps of 0.01 seconds,
                // shrinking the size by about 0.5 in total.
                while(waitTime > 0.0f) {
                
                    c.orthographicSize -= cinematicZoom/100;
                    waitTime -= 0.01f;
                    yield return new WaitForSeconds(0.01f);
                
                }
            }
            if (zoomType == ZoomType.ZoomInOut || zoomType == ZoomType.ZoomOut) {
                c.transform.position = Camera.main.transform.position;
                c.orthographicSize = _originalOrtoSize;
            }

            isDone = true;
        }
        void FocusCameraOnGameObject (Camera c, GameObject go) {
        }
	}

    [System.Serializable]
    public class CloseOn : GameEvent {

        Camera c;
        public BaseObject baseObject;
        public float margin;

        /// <summary>
        /// Size comes from the first of SpriteRenderer, own Collider2D or child Collider2D,
        /// defaulting to 1 when none exists. Tall bounds use half the height; wide or square bounds
        /// use a quarter of the width. Example: bounds 4 wide and 2 tall give 1, and margin 0.5
        /// makes the orthographic size 1.5.
        /// </summary>
        public override IEnumerator IExecute() {

            c = CutsceneCamera.ii.cam;

            float _originalOrtoSize = Camera.main.orthographicSize;
            float _osize = 1.0f;

            if (baseObject.GetComponent<SpriteRenderer>() != null) {
                if (baseObject.GetComponent<SpriteRenderer>().bounds.size.y > baseObject.GetComponent<SpriteRenderer>().bounds.size.x) {
                    _osize = baseObject.GetComponent<SpriteRenderer>().bounds.size.y/2;
                } else {
                    _osize = baseObject.GetComponent<SpriteRenderer>().bounds.size.x/4;
                }
            } else if (baseObject.GetComponent<Collider2D>() != null) {
                if (baseObject.GetComponent<Collider2D>().bounds.size.y > baseObject.GetComponent<Collider2D>().bounds.size.x) {
                    _osize = baseObject.GetComponent<Collider2D>().bounds.size.y/2;
                } else {
                    _osize = baseObject.GetComponent<Collider2D>().bounds.size.x/4;
                }
            } else if (baseObject.GetComponentInChildren<Collider2D>() != null) {
                    _osize = baseObject.GetComponentInChildren<Collider2D>().bounds.size.y/2;
            }

            yield return new WaitForSeconds(0.1f);
            yield return new WaitForEndOfFrame();

            // The size and position are applied only after the waits above, with a further short
            // wait between resizing and moving.
            c.orthographicSize = _osize + margin;
            yield return new WaitForSeconds(0.001f);
            c.transform.position = baseObject.transform.position;
            this.isDone = true;
        }

    }

    /// <summary>
    /// Move the camera
    /// </summary>
    [System.Serializable]
    public class CameraMove : GameEvent {
        
        [Comment("Use this to specify coordinates instead of using interactive object transforms.", true)]
        public bool specifyCordinates;
        [Comment("The Initial position, If null, use current camera position", true)]
        [VisibleWhen("!specifyCordinates")]
        [Show]
        public InteractiveObject from;
        [VisibleWhen("!specifyCordinates")]
        [Comment("The destination position", true)]
        [Show]
        public InteractiveObject to;


        [VisibleWhen("specifyCordinates")]
        [BetterV2]
        [Comment("The Initial position, If null, use current camera position", true)]
        [Show]
        public Vector2 FromV2;

        [Comment("The destination position", true)]
        [BetterV2]
        [VisibleWhen("specifyCordinates")]
        [Show]
        public Vector2 ToV2;

        [fSlider(0f, 10f)]
        [Comment("The camera movement speed", true)]
        public float Speed;

        [fSlider(0f, 10f)]
        [Comment("The ammout of time (in seconds) to wait before going back to the initial position.", true)]
        public float WaitBeforeEnd;

        [Comment("if true, the animation will go back to its original state.", true)]
        [Show]
        public bool PingPong;

        [Comment("The ammout of time (in seconds) to wait before going back to the initial position.", true)]
        [VisibleWhen("PingPong")]
        [fSlider(0f, 10f)]
        public float WaitBeforePingPong;


        /// <summary>
        /// The start point is the main camera's position unless from is set, and the end point is
        /// to's SweetSpot, so to must be assigned.
        /// </summary>
        public override IEnumerator IExecute() {

            //Variables presets
            Vector2 startPosition = Vector2.zero;

            Vector2 finalPosition = Vector2.zero;
            
            Transform MainCamTransform = Camera.main.transform;

            //Set Main vars
            if (from == null) {
                startPosition = MainCamTransform.position;
            }
            else {
                startPosition = from.SweetSpot;
            }
            
            finalPosition = to.SweetSpot;


            // Only the z of this position is used; the 2D Lerp result has z 0, and copying the
            // camera's own depth back keeps it in front of the scene.
            Vector3 DefaultPosition = CutsceneCamera.ii.cam.transform.position;

            // A Speed of 0 would never finish the loop, so it is treated as 1.
            if (Speed == 0)
                Speed = 1;

            float timer = 0.0f;
            // The timer grows by deltaTime times Speed, so each leg takes about 1 / Speed seconds.
            // Lerp clamps t at 1, so the last frame lands exactly on the target.
            while (timer <= 1.0f)
            {
                timer += Time.deltaTime * Speed;

                Vector3 newPos = Vector2.Lerp(startPosition, finalPosition, timer);
                newPos.z = DefaultPosition.z;
                CutsceneCamera.ii.gameObject.transform.position = newPos;
                yield return new WaitForEndOfFrame();

            }

            // The return leg swaps start and end and reuses Speed, so it takes about as long as
            // the first leg.
            if (PingPong)
            {
                yield return new WaitForSeconds(WaitBeforePingPong);

                timer = 0.0f;
                while (timer <= 1.0f)
                {
                    timer += Time.deltaTime * Speed;

                    Vector3 newPos = Vector2.Lerp(finalPosition, startPosition, timer);
                    newPos.z = DefaultPosition.z;
                    CutsceneCamera.ii.gameObject.transform.position = newPos;
                    yield return new WaitForEndOfFrame();

                }
            }

            // isDone is set before the WaitBeforeEnd delay, so a caller polling the flag can
            // continue while this coroutine is still waiting.
            isDone = true;
            yield return new WaitForSeconds(WaitBeforeEnd);
        }
    }

    /// <summary>
    /// Instant Cut To a Room
    /// </summary>
    [System.Serializable]
    public class CutTo : GameEvent {
         public Room room;

        /// <summary>
        /// Builds a SetActiveRoom event for the same room and runs it as a nested coroutine,
        /// reporting done only after the room change has finished.
        /// </summary>
        public override IEnumerator IExecute() {
            SetActiveRoom e = new SetActiveRoom();
            e.room = this.room;
            yield return CutsceneController.ii.StartCoroutine(e.IExecute());
            isDone = true;
        }
    }

    /// <summary>
    ///  Cutto Room with fade behind
    /// </summary>
    [System.Serializable]
    public class CutToFading : GameEvent {
        
        public Room room;

        /// <summary>
        /// Same as CutTo but delegates to SetActiveRoomFading, so isDone waits for the fading room
        /// change.
        /// </summary>
        public override IEnumerator IExecute() {
            SetActiveRoomFading e = new SetActiveRoomFading();
            e.room = room;
            yield return CutsceneController.ii.StartCoroutine(e.IExecute());
            isDone = true;
        }
        
    }

    /// <summary>
    /// Reset the camera to the main Camera.
    /// </summary>
    [System.Serializable]
	public class DefaultCamera : GameEvent {
        /// <summary>
        /// Realigns the cutscene camera with the main camera, but only after a 0.1 second wait and
        /// the end of the current frame.
        /// </summary>
        public override IEnumerator IExecute() {
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForEndOfFrame();
            CutsceneCamera.ii.AlignWithMainCamera();
            Debug.Log("Resetting Cutscene camera to default");
            this.isDone = true;
        }
	}

    /// <summary>
    /// An empty action for placeholding purposes
    /// </summary>
    [System.Serializable]
    public class Empty : GameEvent {
        /// <summary>
        /// Does nothing but wait 0.1 seconds, so it can sit in a sequence as a short gap.
        /// </summary>
        public override IEnumerator IExecute() {
            
            yield return new WaitForSeconds(0.1f);
            this.isDone = true;
        }
    }


    /// <summary>
    /// Fade in from black. Uses the main cameras effect.
    /// </summary>
    [System.Serializable]
    public class FadeIn : GameEvent {

        public float fadeTime;

        public override IEnumerator IExecute() {
            // Waits for the whole fade coroutine on the camera effects, then pauses 0.01 seconds
            // before reporting done.
            yield return CutsceneController.ii.StartCoroutine(VELRALIX_CameraEffects.ii.IFadeIn(fadeTime));
            Debug.Log("Fade Done");
            yield return new WaitForSeconds(0.01f);
            this.isDone = true;
        }
    }

    /// <summary>
    /// Fade Out to black. Uses the main camera effect.
    /// </summary>
    [System.Serializable]
    public class FadeOut : GameEvent {

        public float fadeTime;

        public override IEnumerator IExecute() {
            // Mirrors FadeIn: the fade to black must complete before the short pause and isDone.
            yield return CutsceneController.ii.StartCoroutine(VELRALIX_CameraEffects.ii.IFadeOut(fadeTime));
            Debug.Log("Fade Done");
            yield return new WaitForSeconds(0.01f);
            this.isDone = true;
        }

    }

    /// <summary>
    /// Make an actor walk around to the sweet spot of an object
    /// </summary>
    [System.Serializable]
    public class MoveToObject : GameEvent {
        [Comment("Moves an actor to the objects sweetspot. If no actor specified, moves the player. \n", true)]
        public Actor actor;

        [Comment("The object where the actor should move. If null, use the object that this module belongs to \n", true)]
        public BaseObject Object;

        /// <summary>
        /// Overwritten on every run from Object, so a value set in the inspector is not used.
        /// </summary>
        public InteractiveObject _intObject;

        public float xoffset;

        public override IEnumerator IExecute() {
        
            // When Object carries an InteractiveObject the actor walks to its sweet spot with
            // xoffset applied; otherwise callerAction's parameterless IMoveToSweetSpot runs, which
            // receives neither the actor nor xoffset.
            _intObject = Object.GetComponent<InteractiveObject>();

            Debug.Log(callerAction);
        
            if (actor == null)
                actor = VELRALIX_Player.ii;
                

            if (_intObject != null) {
                yield return CutsceneController.ii.StartCoroutine(callerAction.IMoveToSweetSpot(actor, _intObject, xoffset));
            }
            else {  
                yield return CutsceneController.ii.StartCoroutine(callerAction.IMoveToSweetSpot());
            }
            
            isDone = true;
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Make an actor walk around to the sweet spot of an object
    /// </summary>
    [System.Serializable]
    public class MoveToTransform : GameEvent {
        [Comment("Moves an actor to the objects sweetspot. If no actor specified, moves the player. \n", true)]
        public Actor actor;

        [Comment("The Transform where the actor should move.", true)]
        public Transform _transform;

        public override IEnumerator IExecute() {
        
            if (actor == null)
                actor = VELRALIX_Player.ii;                

            if (_transform != null) {
                // Any actor moves at the player's movement speed, read from
                // VELRALIX_PlayerMovement.ii.
                yield return CutsceneController.ii.StartCoroutine(actor.MoveTo(_transform.position, VELRALIX_PlayerMovement.ii.movementSpeed));
            }
            else {  
                // A missing transform is only logged, and isDone is still set below so the
                // sequence does not stall.
                Debug.LogError("No transform defined in Action MoveTotranform. Abroting!");
            }
            isDone = true;
            yield return new WaitForSeconds(0.01f);
        }
    }
    [System.Serializable]
    public class PanCloseOn : GameEvent {

        public float speed;
        public float margin;
        public BaseObject baseObject;

        /// <summary>
        /// Pans and zooms the cutscene camera onto baseObject together, finishing when timer passes
        /// 1; a speed of 0 is treated as 1 so the loop can end.
        /// </summary>
        public override IEnumerator IExecute() {
            float timer = 0.0f;

            float _originalOrtoSize = Camera.main.orthographicSize;
            
            float _osize = 0.0f;
            
            Vector3 DefaultPosition = CutsceneCamera.ii.cam.transform.position;
            if (speed == 0)
                speed = 1;
            while (timer <= 1.0f)
                {
                    timer += Time.deltaTime * speed;

                    //Pan
                    Vector3 newPos = Vector2.Lerp (CutsceneCamera.ii.cam.transform.position, baseObject.transform.position, timer);
                    newPos.z = DefaultPosition.z;

                    //Zoom
                    if (baseObject.GetComponent<SpriteRenderer>() != null) {
                        if (baseObject.GetComponent<SpriteRenderer>().bounds.size.y > baseObject.GetComponent<SpriteRenderer>().bounds.size.x) {
                            _osize = baseObject.GetComponent<SpriteRenderer>().bounds.size.y/2;
                        } else {
                            _osize = baseObject.GetComponent<SpriteRenderer>().bounds.size.x/4;
                        }
                    } else if (baseObject.GetComponent<Collider2D>() != null) {
                        if (baseObject.GetComponent<Collider2D>().bounds.size.y > baseObject.GetComponent<Collider2D>().bounds.size.x) {
                            _osize = baseObject.GetComponent<Collider2D>().bounds.size.y/2;
                        } else {
                            _osize = baseObject.GetComponent<Collider2D>().bounds.size.x/4;
                        }
                    } else if (baseObject.GetComponentInChildren<Collider2D>() != null) {
                            _osize = baseObject.GetComponentInChildren<Collider2D>().bounds.size.y/2;
                    }

                    float targetOrtSize = _osize + margin;
                    // Like the pan, the size lerps from its current value, so it eases toward the
                    // target and lands on it when timer reaches 1.
                    float newOrt = Mathf.Lerp(CutsceneCamera.ii.cam.orthographicSize, targetOrtSize, timer);
                    CutsceneCamera.ii.cam.orthographicSize = newOrt;

                    CutsceneCamera.ii.cam.gameObject.transform.position = newPos;
                    yield return new WaitForSeconds(0.001f);
                    yield return new WaitForEndOfFrame();
                }
            isDone = true;  
        }

    }

    /// <summary>
    /// Move the camera to an object
    /// </summary>
    [System.Serializable]
    public class PanTo : GameEvent {
        public float speed;
        public BaseObject baseObject;

        public override IEnumerator IExecute()
        {
            // Without a target it warns and reports done at once, so a sequence does not stall.
            if (baseObject == null) {
                Debug.LogWarning("No Base Object defined.");
                isDone = true;
                yield break;
            }
            if (speed == 0)
                speed = 1;

            float timer = 0.0f;
            Vector3 DefaultPosition = CutsceneCamera.ii.cam.transform.position;

            while (timer <= 1.0f)
                {
                    timer += Time.deltaTime * speed;
                    
                    // Lerping from the current position with a growing timer eases the pan in; for
                    // example with speed 1 it takes about one second.
                    Vector3 newPos = Vector2.Lerp (CutsceneCamera.ii.cam.transform.position, baseObject.transform.position, timer);
                    newPos.z = DefaultPosition.z;
                    CutsceneCamera.ii.gameObject.transform.position = newPos;
                    yield return new WaitForEndOfFrame();
                }
            yield return new WaitForSeconds(0.01f);
            isDone = true;
        }
    }

    /// <summary>
    /// Process a bunch of events at the same time, waiting for all of them to finish before returning
    /// </summary>
    [System.Serializable]
	public class SimultaneousEvents : GameEvent {

		public List<GameEvent> simultaneousEvents;

        public override IEnumerator IExecute()
        {
            // A null or empty list skips all waiting and reports done at once.
            if (simultaneousEvents != null && simultaneousEvents.Count > 0)
            {
                foreach (GameEvent item in simultaneousEvents)
                {
                    // Cleared first, so a done flag left from an earlier run is not read as this one's.
                    item.isDone = false;
                    // Each coroutine is started without being awaited, so all the events run
                    // together.
                    CutsceneController.ii.StartCoroutine(item.IExecute());
                }

                // Events are checked in list order, each polled every 0.5 seconds, so the total
                // wait is about the slowest event, rounded up to the next poll.
                foreach (GameEvent item in simultaneousEvents)
                {
                    while (!item.isDone)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }

                yield return new WaitForSeconds(0.1f);

            }
            this.isDone = true;
        }
    }

    /// <summary>
    /// A cutscene!
    /// </summary>
    [System.Serializable]
	public class CutScene : GameEvent {

        /// <summary>
        /// Set by End; with runOnce on, HasRunOnce reports it so callers can skip a cutscene
        /// already played.
        /// </summary>
        public bool hasRun;

        public bool runOnce;

		public List<CutSceneAction> Actions;

        [Show]
		public void Begin() {
            CutsceneController.ii.StartChildCoroutine(IExecute());
        }

        public override IEnumerator IExecute() {

            StartCutscene();

            // Actions run strictly one after another; each IBegin coroutine must finish before the
            // next starts.
            foreach(CutSceneAction action in Actions) {
                yield return CutsceneController.ii.StartCoroutine(action.IBegin());
            }
            
            yield return new WaitForSeconds(0.1f);
            End();
        }

		/// <summary>
		/// Clears each action's started and ended flags so the same cutscene can be played again,
		/// then marks it run, disables the cutscene camera and reports done.
		/// </summary>
		public void End () {

            foreach (CutSceneAction action in Actions) {
                action.started = false;
                action.ended = false;
            }
            
            hasRun = true;
            StopCutscene();
            isDone = true;
        }

        /// <summary>
        /// True only when runOnce and hasRun are both set; without runOnce it always returns false.
        /// </summary>
        public bool HasRunOnce() {
            if (runOnce)
                return hasRun;
            else return false;
        }

        public static void StartCutscene () {
            CutsceneCamera.ii.Enable("Cutscene");
        }

        public static void StopCutscene() {
            CutsceneCamera.ii.Disable("Cutscene");
        }
		
        /// <summary>
        /// Example: three actions give "Cutscene - (3 actions)"; a null Actions list counts as 0.
        /// </summary>
        public override string ToString()
        {

            int eventCount = 0;

            if (Actions != null)
                eventCount = Actions.Count;

            return "Cutscene - (" + eventCount + " actions)";
        }

        /// <summary>
        /// Does nothing; the work of this event happens in IExecute.
        /// </summary>
        public override void Execute()
        {
            
            return;
        }
    }

    /// <summary>
    /// A cutscene triggered by actions in the Object Actions page.
    /// </summary>
    [System.Serializable]
	public class CutSceneScript : GameEvent {
		public TextAsset cutsceneScript;
        public VELRALIX_Dialogue objectDialog;
        public TextAsset dialogText;
        public bool hasRun;
        public bool runOnce;


        [Show]
		public void Begin() {
                // Starts only when a customer is set; IExecute repeats the check for callers that
                // run it directly.
                if (VELRALIX_GameState.ii.CurrentCustormer != null)
                    CutsceneController.ii.StartChildCoroutine(IExecute());

        }

        public override IEnumerator IExecute() {

            // Without a customer the player says a line and the event ends as if it had run,
            // setting hasRun and disabling the cutscene camera.
            if (VELRALIX_GameState.ii.CurrentCustormer == null) {
                yield return CutsceneController.ii.StartCoroutine(VELRALIX_Player.ii.ISay("I can't do much without a customer."));
                yield return new WaitForSeconds(0.1f);
                hasRun = true;
                StopCutscene();
                isDone = true;
                yield break;
            }

            // The key joins the customer's actorName, a dot and the calling object's UniqueName,
            // for example "Customer.Lamp"; a Dictionary indexer throws KeyNotFoundException when
            // the key is absent.
            string dialogueFilepath = VELRALIX_GameState.ii.CurrentCustormer.actorName + "." + callerAction.gameObject.GetComponent<InteractiveObject>().UniqueName;
            Debug.Log(dialogueFilepath);
            dialogText = DialogueTexts.ii.dict[dialogueFilepath];
            // The customer's dialogue is loaded and made talkable before the runOnce check, so a
            // repeated run still refreshes it even though the walk below is skipped.
            VELRALIX_GameState.ii.CurrentCustormer.GetComponent<NPC>().canBeTalked = true;
            Debug.Log(dialogueFilepath);
            Debug.Log(VELRALIX_GameState.ii.CurrentCustormer.actorName + " can be talked = " + VELRALIX_GameState.ii.CurrentCustormer.GetComponent<NPC>().canBeTalked);
            VELRALIX_GameState.ii.CurrentCustormer.GetComponent<VELRALIX_Dialogue>().DialogueText = dialogText;
            VELRALIX_GameState.ii.CurrentCustormer.GetComponent<VELRALIX_Dialogue>().startNodeID = "00000";
            VELRALIX_GameState.ii.CurrentCustormer.GetComponent<VELRALIX_Dialogue>().LoadDialogResource(VELRALIX_GameState.ii.CurrentCustormer.GetComponent<VELRALIX_Dialogue>().DialogueText);
            VELRALIX_GameState.ii.CurrentCustormer.GetComponent<VELRALIX_Dialogue>().first = true;
            if (runOnce && hasRun) {
                isDone = true;
                yield break;
            }
            StartCutscene();
            // The parser gets this event's callerAction before any string is parsed.
            GameEventParser parser = new GameEventParser();
            parser.callerAction = this.callerAction;
            string interactiveObjName = callerAction.gameObject.GetComponent<InteractiveObject>().UniqueName; 
            string actor = VELRALIX_GameState.ii.CurrentCustormer.actorName;
            // These offsets end the event strings. With object "Lamp" and customer "Customer" the
            // strings are "<WalkTo(Salesman,Lamp,-2)>" and "<WalkTo(Customer,Lamp,2)>"; Boombox
            // and Cellphone use smaller salesman offsets.
            string salesManOffset = "-2)>";
            string customerOffset = "2)>";
            if (interactiveObjName == "Boombox") { //A bit hackish because i ran out of time
                salesManOffset = "-1)>";
            }
            if (interactiveObjName == "Cellphone") {
                salesManOffset = "-0.7)>";
            }

            string salesManWalk = "<WalkTo(Salesman," + interactiveObjName + "," + salesManOffset; //Walk salesman to object

            string customerWalk = "<WalkTo(" + actor + "," + interactiveObjName + "," + customerOffset; //Walk customer to object

            string[] salesManLines = new string[8];

            salesManLines[1] = "Now, take a look at this beauty.";
            salesManLines[2] = "I have just what you are looking for.";
            salesManLines[3] = "I have the right thing for you.";
            salesManLines[4] = "Follow me.";
            salesManLines[5] = "This beauty just arrived.";
            salesManLines[6] = "May I show suggest an item for you?";

            // With int arguments Random.Range excludes the upper bound, so rnd is 1 to 5 and one
            // of entries 1 through 5 is spoken.
            int rnd = UnityEngine.Random.Range(1, 6);
            string salesManDiag = salesManLines[rnd];


            // The three strings are parsed and awaited in order: the spoken line, then the
            // salesman's walk, then the customer's walk.
            yield return CutsceneController.ii.StartCoroutine(parser.IParseGameEvent(salesManDiag, false));
            yield return CutsceneController.ii.StartCoroutine(parser.IParseGameEvent(salesManWalk, false));
            yield return CutsceneController.ii.StartCoroutine(parser.IParseGameEvent(customerWalk, false));

            yield return new WaitForSeconds(0.1f);
            hasRun = true;
            StopCutscene();
            isDone = true;

        }

        public bool HasRunOnce() {
            if (runOnce)
                return hasRun;
            else return false;
        }

        public static void StartCutscene () {
            CutsceneCamera.ii.Enable("Cutscene");
        }

        public static void StopCutscene() {
            CutsceneCamera.ii.Disable("Cutscene");
        }

        public override void Execute()
        {
            return;
        }
    }

    /// <summary>
    /// Update information in a quest. Use this to stamp items found, etc.
    /// </summary>
    [System.Serializable]
	public class QuestUpdate : GameEvent {

		[Serialize]
		public string quest;
		[Serialize]
		public string property;
		[Serialize]
		public string value;

        /// <summary>
        /// Counts completed updates; with runOnce on, the first run is the only one that changes
        /// the quest, and later runs just report done.
        /// </summary>
        int timesExecuted;

        /// <summary>
        /// Defaults to true, so a quest update applies once unless this is turned off.
        /// </summary>
        public bool runOnce = true;

		/// <summary>
		/// Fills the three serialized strings with defaults until they are set in the inspector.
		/// </summary>
		public QuestUpdate() {
			quest = "null";
			property = "null";
			value = "Value";
		}

        public override void Execute(){}

        public override IEnumerator IExecute() {
            if (runOnce) {
                if (timesExecuted > 0){
                    isDone = true;
                    yield break;
                }
            } 
            
            // Passes the three strings to QuestManager.ii.UpdateQuest as they are; this class does
            // not check them.
            QuestManager.ii.UpdateQuest(quest, property, value);

            timesExecuted++;
            isDone = true;
			yield return new WaitForSeconds(0.1f);
        }
        
    }

    [System.Serializable]
    public class QuestStart : GameEvent {

        public string quest;

        public override void Execute(){}

        public override IEnumerator IExecute() {
            
            // An unknown quest name is skipped without a message, and the event reports done
            // either way.
            if (QuestManager.ii.GetQuest(quest) != null) {
                QuestManager.ii.GetQuest(quest).Start();
            }

            isDone = true;
            yield return new WaitForSeconds(0.1f);
        }
        
    }
}
