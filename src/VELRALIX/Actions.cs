using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Extensions;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    /// <summary>
    /// Base for anything done to an interactive object. Subclasses supply ExecuteAction, and
    /// IExecute wraps it with moving, the before/after events, facing and the cutscene camera.
    /// </summary>
    [System.Serializable]
    [DefineCategory("Setup", 2f, new string[]
    {
        "interactiveObject",
        "objectAnimator"
    })]
    [ExecuteInEditMode]
    [DefineCategory("Events", 2.1f, new string[]
    {
        "MoveActorBeforeAction",
        "beforeActionEvents",
        "afterActionEvents"
    })]
    public abstract class Actions : BetterBehaviour
    {
        // Declarations
        #region DECLARATIONS
        
        public InteractiveObject interactiveObject;
        
        private BaseObject baseObject;

        public Animator objectAnimator;

        private Actor _actor;

        [Comment("Who is performing the action. If undefinded, use the player", true)]
        [Show]
        [Category("Setup")]
        public Actor Actor
        {
            // Falls back to the player whenever no actor is assigned. Assigning null restores the
            // fallback.
            get { return _actor ?? VELRALIX_Player.ii; }
            set { _actor = value; }
        }

        [Comment("If true, the actor will move to the object sweet spot before executing the action.", true)]
        public bool MoveActorBeforeAction = true;

        [Hide]
        public ActorActions ActionID;

        [Comment("Events  to execute before the actual action.", true)]
        [Serialize]
        [Show]
        [Display((Seq)11)]
        public List<GameEvent> beforeActionEvents;

        [Comment("Events  to after the actual action.", true)]
        [Serialize]
        [Show]
        [Display((Seq)11)]
        public List<GameEvent> afterActionEvents; 
        #endregion

        // Methods 
        #region Methods

        protected Actions() { }

        private void OnEnable()
        {
            // Runs in edit mode too and replaces any inspector assignment with the components on
            // this GameObject.
            interactiveObject = GetComponent<InteractiveObject>();
            objectAnimator = GetComponent<Animator>();
        }

        public abstract IEnumerator ExecuteAction();

        /// <summary>
        /// Execute the action.
        /// </summary>
        public void Execute()
        {
            if (interactiveObject)
            {
                interactiveObject.PostEvent(ActionID);
            }

            StartCoroutine(IExecute());
        }

        public void Execute(Actor actor)
        {
            // The assignment persists, so a later parameterless Execute() reuses this actor
            // instead of the player.
            this.Actor = actor;

            if (interactiveObject)
            {
                interactiveObject.PostEvent(ActionID);
            }

            StartCoroutine(IExecute());
        }

        /// <summary>
        /// Main execution call. This method is called everytime an action is clicked. All main game logics goes from here.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator IExecute()
        {
            // Enable CutsceneCamera
            CutsceneCamera.ii.Enable(this);
            // Cleared only at the very end of this coroutine, after every step below has finished.
            VELRALIX_GameState.ii.PERFORMING_ACTION = true;

            // Move to the BaseObject sweet point before executing
            if (MoveActorBeforeAction)
            {
                // In rooms without a walkable grid the move step is skipped entirely.
                if (RoomManager.ii.ActiveRoom.IsWalkable)
                {
                    yield return StartCoroutine(IMoveBeforeUse());
                }
            }

            // execute local events before action
            yield return StartCoroutine(IExecuteBeforeActionEvents());

            // Movement might be disabled directly from the action or in the active room.
            if (RoomManager.ii.ActiveRoom.DisableMovement == false)
            {
                // Face Towards the interactive Object
                yield return StartCoroutine(this.Actor.FaceObject(interactiveObject));
            }

            // ----------------------
            // Execute action here
            // ----------------------
            yield return StartCoroutine(ExecuteAction());

            // ----------------------
            // Execute after actions
            // ----------------------
            yield return StartCoroutine(IExecuteAfterActionEvents());

            print("acton ended");
            // Disable CutsceneCamera
            CutsceneCamera.ii.Disable(this);
            CutsceneCamera.ii.AlignWithMainCamera();
            VELRALIX_GameState.ii.PERFORMING_ACTION = false;
        }

        /// <summary>
        /// Move player to the interactive object sweet spot before using it
        /// </summary>
        public virtual IEnumerator IMoveBeforeUse()
        {
            // if i am already on the spot, dont move
            Vector3 _sweetSpot = interactiveObject.SweetSpot;

            // Compares only x and y, each rounded to one decimal. For example 2.34 and 2.26 both
            // become 2.3, so the actor does not move, but 2.34 against 2.36 (2.3 against 2.4)
            // triggers a walk.
            if (CompareVectors(_sweetSpot, this.Actor.transform.position, 1)== false )
            {
                // Uses the player movement speed, not the actor's own WalkSpeed, unlike the
                // overloads that take an actor.
                yield return StartCoroutine(this.Actor.MoveTo(_sweetSpot, VELRALIX_PlayerMovement.ii.movementSpeed));
            }
        }

        /// <summary>
        /// Move actor to the interactiveObject sweet spot before executing an action
        /// </summary>
        /// <returns></returns>
        public IEnumerator IMoveToSweetSpot()
        {
            yield return StartCoroutine(IMoveToSweetSpot(interactiveObject));
        }

        /// <summary>
        /// Move actor to the sweet spot
        /// </summary>
        /// <param name="iObj"></param>
        /// <returns></returns>
        public IEnumerator IMoveToSweetSpot(InteractiveObject iObj)
        {
            Vector3 _sweetSpot = iObj.SweetSpot;

            yield return StartCoroutine(Actor.MoveTo(_sweetSpot, VELRALIX_PlayerMovement.ii.movementSpeed));
        }

        /// <summary>
        /// Move a custom given character to the sweetspot
        /// </summary>
        /// <param name="iObj"></param>
        /// <returns></returns>
        public IEnumerator IMoveToSweetSpot(Actor actor, InteractiveObject iObj)
        {
            // Overwrites Actor for this component, so later Execute() calls also use this actor.
            this.Actor = actor;

            Vector3 _sweetSpot = iObj.SweetSpot;

            yield return StartCoroutine(Actor.MoveTo(_sweetSpot, actor.WalkSpeed));
        }

        /// <summary>
        /// Move a custom actor to the sweet spot offsetting the x axis
        /// </summary>
        /// <param name="actor"></param>
        /// <param name="iObj"></param>
        /// <param name="xoffset"></param>
        /// <returns></returns>
        public IEnumerator IMoveToSweetSpot(Actor actor, InteractiveObject iObj, float xoffset)
        {
            // Overwrites Actor for this component, so later Execute() calls also use this actor.
            this.Actor = actor;

            Vector3 _sweetSpot = iObj.SweetSpot;

            // Only x is shifted; y and z stay at the sweet spot.
            _sweetSpot.x += xoffset;
            
            yield return StartCoroutine(Actor.MoveTo(_sweetSpot, actor.WalkSpeed));

            // Make the Actor Look at the Object
            float offset = 1f;
            // Keeps a 1-unit dead zone. With the object at x = 3, the actor turns only when it is
            // beyond x = 4 facing right or below x = 2 facing left. Between 2 and 4 it keeps its
            // facing.
            if ( actor.transform.position.x > iObj.transform.position.x + offset && actor.FACINGRIGHT )
            {
                actor.LookAt(iObj);
            }
            else if ( actor.transform.position.x < iObj.transform.position.x - offset && !actor.FACINGRIGHT )
            {
                actor.LookAt(iObj);
            }
        }

        /// <summary>
        /// Move Player to any transform in the scene
        /// </summary>
        /// <param name="transform"></param>
        /// <returns></returns>
        public IEnumerator IMoveToTransform(Transform _transform)
        {
            yield return StartCoroutine(this.Actor.MoveTo(_transform.position, VELRALIX_PlayerMovement.ii.movementSpeed));
        }

        // Event handling
        #region Events handling

        /// <summary>
        /// If there are events added to the beforeActio list,
        /// loop through them and fire them
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator IExecuteBeforeActionEvents()
        {
            // The list must be non-null, because Count is read directly. An empty list skips both
            // passes.
            if (beforeActionEvents.Count > 0)
            {
                // Look for enabled events and post them
                foreach (GameEvent _event in beforeActionEvents)
                {
                    if (_event == null) continue;
                    if (_event.Disable)
                    {
                        continue;
                    }

                    _event.callerAction = this;
                    // Events run strictly in list order, each awaited before the next. Null and
                    // disabled entries are skipped, and callerAction is set before the event runs.
                    // isDone is cleared first, so a flag left from an earlier run is not read as this one's.
                    _event.isDone = false;
                    yield return StartCoroutine(_event.IExecute());
                }

                // Look if they are done before going to post the next set of events
                foreach (GameEvent _event in beforeActionEvents)
                {
                    if (_event == null) continue;
                    if (_event.Disable)
                    {
                        continue;
                    }

                    // Second pass: polls every 0.1 s until each enabled event reports isDone, for
                    // events whose IExecute returns before their work ends. Each event sets isDone
                    // when it ends, on its warning paths too.
                    while (_event.isDone == false)
                    {
                        yield return new WaitForSeconds(.1f);
                    }
                }
            }
        }

        /// <summary>
        /// If there are events added to the afterAction list, this method will handle them
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator IExecuteAfterActionEvents()
        {
            // Unlike the before-events, after-events are only awaited and are never polled for
            // isDone.
            if (afterActionEvents.Count > 0)
            {
                foreach (GameEvent _event in afterActionEvents)
                {
                    if (_event == null) continue;
                    if (_event.Disable)
                    {
                        continue;
                    }

                    _event.callerAction = this;
                    yield return StartCoroutine(_event.IExecute());
                }
            }
        } 
        #endregion

        // Utilities
        #region UTILITIES
        public bool CompareVectors(Vector3 v1, Vector3 v2, int decimals)
        {
            // The z component is dropped, so depth differences never affect the comparison.
            Vector3 one = new Vector3(Round(v1.x, decimals), Round(v1.y, decimals), 0f);
            Vector3 two = new Vector3(Round(v2.x, decimals), Round(v2.y, decimals), 0f);
            Debug.Log(one.x + " ===> " + two.x);

            if (one == two)
            {
                return true;
            }

            return false;
        }

        // Rounds to the given number of decimals. With digits = 1, 2.345 becomes 23.45, then 23,
        // then 2.3. Mathf.Round sends exact halves to the even number, so 0.25 becomes 0.2.
        public static float Round(float value, int digits)
        {
            float mult = Mathf.Pow(10.0f, digits);
            return Mathf.Round(value * mult) / mult;
        } 
        #endregion

        #endregion
    }
}
