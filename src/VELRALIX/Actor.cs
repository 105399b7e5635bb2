/*
 * Drives one on-screen character: it keeps sprite draw order tied to height, walks the character
 * node by node along the path that WalkableArea finds, and types speech into a UI Text letter by
 * letter while firing head animator triggers and emotion changes. Say and ISay lead into
 * SaySomething, which first waits for any earlier line of this actor to end, so lines queue behind
 * TALKING. MoveTo must call FindPath before MoveAlongPath, because the walk reads the shared grid
 * path. The static skipSpeech flag is shared by all actors and moves speech forward, while the
 * WALKING setter pushes state into the body animator and into mirrors in the active room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Extensions;
using Vexe.Runtime.Types;

using VELRALIX;
using VELRALIX.Cutscenes;

namespace VELRALIX
{
    /// <summary>
    /// Each category groups the inspector fields tagged with it; ExecuteInEditMode lets Update run
    /// in the editor too, so sorting order also refreshes while actors are placed.
    /// </summary>
    [DefineCategory("ActorState")]
    [DefineCategory("Assignations")]
    [DefineCategory("Animation")]
    [ExecuteInEditMode]
    /// <summary>
    /// This component should be attached to every in game character.
    /// It handles everything a character should do.
    /// </summary>
    public class Actor : BaseObject
    {
        /// <summary>
        /// Renaming in the inspector calls UpdateDefaults with the new name, which keeps this actor
        /// registered under that name in the DialoggerActors table.
        /// </summary>
        [OnChanged(Call = "UpdateDefaults")]
        public string actorName;
        
        /// <summary>
        /// Text on the main camera UI; Awake makes it the starting speechTextUI, and setting
        /// CloseUp to false switches back to it.
        /// </summary>
        [Category("Assignations")]
        public Text mainCamSpeechTextUI;
        [Category("Assignations")]
        public Color speechTextColor;
        /// <summary>
        /// Cursor string kept after the typed text; the typing loop inserts each letter just before
        /// it, and the idle loop swaps it with blankCursor every 0.3 s to make it blink.
        /// </summary>
        [Category("Assignations")]
        public string flashingCursor;
        [Category("Assignations")]
        public string blankCursor;
        [Category("Assignations")]
        public Transform conversationSpot;
        [Category("Assignations")]
        public VELRALIX_CloseUpCam CloseUpCamera;

        /// <summary>
        /// Filled from CloseUpCamera.closeUpText in Awake whenever a close-up camera is assigned,
        /// overwriting any inspector value.
        /// </summary>
        [Category("Assignations")]
        public Text closeUpCamSpeechTextUI;
        /// <summary>
        /// The Text that speech is written to right now; every write in SaySomething goes through
        /// this field, and CloseUp swaps it between the two camera texts.
        /// </summary>
        [Category("Assignations")]
        public Text speechTextUI;
        [Category("Assignations")]
        public SpriteRenderer bodySpriteRenderer;
        [Category("Assignations")]
        public SpriteRenderer headSpriteRenderer;
        /// <summary>
        /// Copies of this actor whose head and body animators receive the same talking, emotion and
        /// walking signals; null entries are skipped wherever the list is read.
        /// </summary>
        [Category("Assignations")]
        public List<ActorMirror> actorMirrors;

        [Category("ActorState")]
        public Room CurrentRoom;

        [Category("Assignations")]
        public AudioSource audioSource; 
        [Comment("Play a sound each time a new character is written",true)]
        [Category("Assignations")]
        public bool playSpeechSound;
        /// <summary>
        /// Random.Range(x, y) picks each speech sound's pitch, so x is the low bound and y the high
        /// one.
        /// </summary>
        [VisibleWhen("playSpeechSound")]
        [vSlider(-3, 10)]
        [Category("Assignations")]
        public Vector2 pitchVariation;

        [Category("Animation")]
        public bool animateText;
        /// <summary>
        /// Delay per typed letter in hundredths of a second: the value 3 set by Reset gives 0.03 s
        /// per letter.
        /// </summary>
        [Category("Animation")]
        public float animatedTextSpeed;
        
        public string greetSpeech;
        [Comment("If true, the player will be able to talk to this actor. Otherwise, no popup TALK will be shown", true)]
        public bool canBeTalked;

        /// <summary>
        /// Kept in step with the sign of the x scale by Flip; LookAt, MoveTo and FaceObject read it
        /// to decide whether a flip is needed.
        /// </summary>
        [Category("ActorState")]
        public bool FACINGRIGHT;
        [Category("ActorState")]
        public bool COLLIDING;
        [Category("ActorState")]
        public bool ONHOSTSPOT;
        /// <summary>
        /// Set true while MoveAlongPath runs and false when it finishes normally.
        /// </summary>
        [Category("ActorState")]
        public bool LOCKED;
        [Category("ActorState")]
        [Show]
        private bool _talking;
        private bool _walking;

        public ActorActions playerActions;

        /// <summary>
        /// Set by StopWalking and read by MoveAlongPath, which clears it when it ends a walk; if it
        /// is set while no walk runs, it stays set and the next walk stops before moving.
        /// </summary>
        public bool stopWalking;

        /// <summary>
        /// Static, so one flag serves every actor: set during typing it prints the rest of the
        /// piece at once, set while the cursor blinks it dismisses the piece, and an '&amp;' in the
        /// text sets it itself.
        /// </summary>
        public static bool skipSpeech;
        /// <summary>
        /// Speed passed to MoveTo when an action moves a given actor; MoveAlongPath turns it into
        /// time per path node, not distance covered.
        /// </summary>
        public float WalkSpeed;

        private VELRALIX_Dialogue dialogComponent;
        /// <summary>
        /// Handle of the running MoveAlongPath coroutine, kept so a new MoveTo can stop it.
        /// </summary>
        private IEnumerator walkAlongPath;

        // -----------------
        // Properties
        // -----------------
        #region PROPERTIES
        [Category("ActorState")]
        [Show]
        public bool TALKING
        {
            get { return this._talking; }
            set
            {
                _talking = value;
                // SyncWithAnimator only pushes WALKING, so this call leaves the talking animation
                // to the triggers fired in SaySomething.
                this.SyncWithAnimator();
            }
        }

        [Show]
        [Category("ActorState")]
        public bool WALKING
        {
            get { return this._walking; }
            private set
            {
                _walking = value;
                // Pushes the new walking state to the body animator and to mirrors in the active
                // room.
                this.SyncWithAnimator();
            }
        }

        /// <summary>
        /// Name of the bool parameter on the body animator and on mirrors that follows WALKING.
        /// </summary>
        [Category("Animation")]
        public string animatorWalkingParameter;
        [Category("Animation")]
        public Animator bodyAnimator;
        [Category("Animation")]
        public Animator headAnimator;
        /// <summary>
        /// Last emotion applied to the head animator; SetEmotion compares against it to skip an
        /// unchanged emotion, and Awake starts it at normal.
        /// </summary>
        [OnChanged(Call = "SetEmon")]
        ActorEmotions actorEmotion;
        #endregion

        // -----------------
        // Methods
        // -----------------
        #region METHODS
        private void Update()
        {
            this.UpdateOrderInLayer();
        }

        /// <summary>
        /// Lower characters draw in front: y = 2.35 gives (int)(-23.5) = -23 and y = 1.0 gives -10,
        /// so the lower one wins. The head is placed one above the body so it never sorts behind
        /// its own body, and it is only set when both renderers exist.
        /// </summary>
        void UpdateOrderInLayer()
        {
            if (bodySpriteRenderer != null)
                bodySpriteRenderer.sortingOrder = (int)(this.transform.position.y * -10);

            if (headSpriteRenderer != null && bodySpriteRenderer != null)
                headSpriteRenderer.sortingOrder = bodySpriteRenderer.sortingOrder + 1;
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the inspector, giving animated
        /// typing at 0.03 s per letter.
        /// </summary>
        void Reset()
        {
            animatedTextSpeed = 3;
            animateText = true;
        }

        void Awake()
        {
            if (CloseUpCamera != null)
            {
                closeUpCamSpeechTextUI = CloseUpCamera.closeUpText;
            }
            
            if (mainCamSpeechTextUI == null)
            {
                Debug.LogError("The actor: " + actorName + " has no TEXT UI component attached. It will NOT Draw any text!");
            }
            // Speech starts on the main camera text even when the error above fired, so this field
            // stays null until CloseUp or the inspector sets it.
            speechTextUI = mainCamSpeechTextUI;

            // Only the first dialog component found on this object or its children is used by
            // Greet.
            dialogComponent = this.GetComponentInChildren<VELRALIX_Dialogue>();
            actorEmotion = ActorEmotions.normal;
        }

        /// <summary>
        /// Flips at most once toward obj: after a flip the second test needs the opposite side,
        /// which cannot hold at the same time. An object at exactly the same x causes no flip.
        /// </summary>
        public void LookAt(BaseObject obj)
        {
            if (obj == null)
            {
                Debug.Log("No object found");
                return;
            }

            if (this.transform.position.x > obj.transform.position.x && FACINGRIGHT )
            {
                this.Flip();
            }

            if (this.transform.position.x < obj.transform.position.x && !FACINGRIGHT)
            {
                this.Flip();
            }
        }

        /// <summary>
        /// This method is called from the inspector whenever an actor name is changed. This will keep the dialog with a valid name
        /// </summary>
        public void UpdateDefaults(string actorName)
        {
            // Check if there is an actor with the same name as this.
            // if there is, remove it
            if (VELRALIX_Defaults.ii.DialoggerActors.ContainsValue(this))
            {
                // The keys are copied so entries can be removed while looping over them.
                foreach (string key in new List<string>(VELRALIX_Defaults.ii.DialoggerActors.Keys))
                {
                    // Every key pointing at this actor is dropped, so an actor never stays listed
                    // under an old name.
                    if (VELRALIX_Defaults.ii.DialoggerActors[key] == this)
                    {
                        VELRALIX_Defaults.ii.DialoggerActors.Remove(key);
                    }
                }
            }

            // The new name is freed even if another actor holds it, because Dictionary.Add throws
            // on a duplicate key; that other actor loses its entry.
            if (VELRALIX_Defaults.ii.DialoggerActors.ContainsKey(actorName))
            {
                VELRALIX_Defaults.ii.DialoggerActors.Remove(actorName);
            }

            VELRALIX_Defaults.ii.DialoggerActors.Add(actorName, this);
        }

        /// <summary>
        /// This method is called everytime someone calles a greet and if some specific condition is met
        /// First we check if the actor has an dialog.
        /// if it doesn't, we print an info
        /// </summary>
        public void Greet()
        {
            // A talk-triggered cutscene that has not run yet takes priority over the dialog; once
            // it has run, greeting falls through to the dialog.
            if (this.GetComponentInChildren<Cutscene>() != null)
            {
                Cutscene cutscene = this.GetComponentInChildren<Cutscene>();
                if (cutscene.HasRunOnce() == false && cutscene.triggerModule == TriggerModulesList.Talk)
                {
                    cutscene.Begin();
                    return;
                }
            }

            if (dialogComponent == null)
            {
                Debug.LogError("There is no dialog Component for this actor, Aborting!");
                return;
            }

            dialogComponent.Begin();
        }

        /// <summary>
        /// This is the entry point to start saying something
        /// </summary>
        /// <param name="message"></param>
        public void Say(string message)
        {
            // Starts speech without waiting; callers that must wait for the line to end yield on
            // ISay instead.
            StartCoroutine(ISay(message));
        }

        /// <summary>
        /// Display a certain text to the main camera using the own actor speech settings
        /// </summary>
        /// <param name="message"></param>
        public IEnumerator ISay(string message)
        {
            // The colour is applied per call, so a SetSpeechColor change shows on the next line,
            // not on one already typing.
            speechTextUI.color = speechTextColor;
            // A skip set before this line starts is dropped, so it cannot end the new line early.
            skipSpeech = false;

            // BUSY is cleared at the end of SaySomething under the same option, so the two sides
            // pair up as long as the option does not change mid-line.
            if (VELRALIX_GameOptions.ii.stopMovementWhenTalking)
            {
                VELRALIX_GameState.ii.BUSY = true;
            }

            // Formatting uses the player's focused object, whichever actor is speaking.
            message = Utilities.FormatMessage(message, VELRALIX_Player.ii.FocusedObject);

            yield return StartCoroutine(SaySomething(message));
        }

        IEnumerator SaySomething(string message)
        {
            // Queues behind any line this actor is still saying, polling every 0.1 s until TALKING
            // is false.
            yield return StartCoroutine(WaitWhileTalking());

            // Reset animator parameters
            if (headAnimator)
            {
                // Stale triggers left from an earlier line would otherwise fire on the next
                // animator update.
                headAnimator.ResetTrigger("StopTalking");
                headAnimator.ResetTrigger("StartTalking");
                headAnimator.ResetTrigger("ChangeState");

                foreach (ActorMirror mirror in actorMirrors)
                {
                    if (mirror != null)
                    {
                        mirror.headAnimator.ResetTrigger("StopTalking");
                        mirror.headAnimator.ResetTrigger("StartTalking");
                        mirror.headAnimator.ResetTrigger("ChangeState");
                    }
                }
            }


            GameEventParser parser = new GameEventParser();

            skipSpeech = false;
            bool keepSuffixEmotion = false;
            
            if (animateText)
            {
                // Each piece returned by splitString is shown as its own bubble and needs its own
                // skip to dismiss.
                string[] splittedText = Utilities.splitString(message);

                for (int i = 0; i < splittedText.Length; i++)
                {
                    if (splittedText[i] == string.Empty || splittedText[i] == " ")
                    {
                        Debug.Log("Nothing to say");
                        continue;
                    }

                    // Tags in the piece run as game events first, and the piece waits for them
                    // before any text shows.
                    yield return StartCoroutine(parser.IParseGameEvent(splittedText[i], true));
                    
                    // Remove all tags from the message
                    string regex = @"(\<.*?>)";
                    // The non-greedy match removes each tag on its own: "<a>Hi<b>!" becomes "Hi!".
                    splittedText[i] = Regex.Replace(splittedText[i], regex, string.Empty);

                    skipSpeech = false;
                    // TALKING and SOMEONETALKING stay true from the first piece that reaches here
                    // until the whole message has ended, including across pieces skipped below.
                    TALKING = true;
                    
                    // Flag the game as in process of saying somehting
                    VELRALIX_GameState.ii.SOMEONETALKING = true;

                    yield return new WaitForSeconds(.01f);

                   // A piece that held only tags is now empty and is skipped with no bubble; the
                   // check on message covers a message made only of spaces.
                   if (String.IsNullOrEmpty(splittedText[i]) == true || message.Trim().Length == 0)
                    {
                        continue;
                    }

                    yield return new WaitForSeconds(.01f);
                    // GetEmotions gives an emotion to apply before the text, one to apply after
                    // it, and the text with those markers removed.
                    Utilities.ActorEmotionMessage emotionMessage = Utilities.GetEmotions(splittedText[i]);

                    yield return StartCoroutine(SetEmotion(emotionMessage.prefixEmotion));

                    // Continue with the text
                    splittedText[i] = emotionMessage.formattedMessage;
                    
                    if (splittedText[i] == string.Empty || splittedText[i] == " " || String.IsNullOrEmpty(splittedText[i]) == true || message.Trim().Length == 0)
                    {
                        Debug.Log("Nothing to say");
                        continue;
                    }

                    char[] splitedTextCharArray = splittedText[i].ToCharArray();

                    ActorSpeech.ii.ShowUI();

                    // The field starts as just the cursor so every Insert lands before it: with
                    // cursor "_" and text "Hi_", '!' goes in at index 3 - 1 = 2, giving "Hi!_".
                    speechTextUI.text = flashingCursor; 

                    for (int x = 0; x < splitedTextCharArray.Length; x++)
                    {
                        // An '&' ends the piece at once: letters after it are never shown, and
                        // setting skipSpeech here makes the blink loop below end without waiting
                        // for input.
                        if (splitedTextCharArray[x] == '&')
                        {
                            if (headAnimator)
                            {
                                headAnimator.SetTrigger("StopTalking");
                            }
                            skipSpeech = true;
                            break;
                        }

                        // Waiting time
                        if (splitedTextCharArray[x] == VELRALIX_Defaults.ii.ActorSpeechWaitSameLine.ToCharArray()[0] )
                        {
                           
                            if (headAnimator)
                            {
                                headAnimator.SetTrigger("StopTalking");
                            }

                            // Only the first character of ActorSpeechWaitSameLine counts as a
                            // pause mark; it is not printed, the mouth stops for the configured
                            // time, and talking restarts only when a letter or digit follows.
                            yield return new WaitForSeconds(VELRALIX_Defaults.ii.ActorSpeechWaitSameLineTime);

                            // if the character is next, start talking again
                            if (headAnimator && x + 1 < splitedTextCharArray.Length && Char.IsLetterOrDigit(splitedTextCharArray[x+1]) == true)
                            {
                                headAnimator.SetTrigger("StartTalking");
                                // UpdateActorMirrors retriggers the mirrors and adds 0.05 s to the
                                // pause.
                                yield return UpdateActorMirrors(actorMirrors);
                            }

                            continue;
                        }

                        // Start Talking
                        else
                        {
                            // Talking triggers fire on the first character only; later letters
                            // leave the running animation alone.
                            if (x == 0)
                            {
                                if (headAnimator)
                                {
                                    headAnimator.SetTrigger("StartTalking");

                                    foreach (ActorMirror mirror in actorMirrors)
                                    {
                                        if (mirror != null)
                                        {
                                            mirror.headAnimator.SetTrigger("StartTalking");
                                        }
                                    }
                                }
                            }

                            // A skip during typing prints the whole piece at once, minus pause
                            // marks, and clears skipSpeech, so a second skip is needed to close
                            // the bubble.
                            if (skipSpeech)
                            {
                                skipSpeech = false;
                                splittedText[i] = splittedText[i].Replace(VELRALIX_Defaults.ii.ActorSpeechWaitSameLine, string.Empty);
                                speechTextUI.text = splittedText[i] + flashingCursor;
                                break;
                            }
                            // Update the text
                            speechTextUI.text = speechTextUI.text.Insert(speechTextUI.text.Length - flashingCursor.Length, splitedTextCharArray[x].ToString());

                            // Play speech audio
                            if (audioSource != null && playSpeechSound == true)
                            {
                                // Each letter restarts the source with a fresh random clip,
                                // cutting off the previous letter's sound.
                                audioSource.clip = VELRALIX_Defaults.ii.GetRandomMaleSpeechAudio();
                                audioSource.pitch = UnityEngine.Random.Range(pitchVariation.x, pitchVariation.y);
                                audioSource.Play();
                            }
                            // Wait between each character
                            yield return new WaitForSeconds(animatedTextSpeed / 100);
                        }

                    }

                    // Reset animator parameters
                    if (headAnimator)
                    {
                        headAnimator.SetTrigger("StopTalking");
                        foreach (ActorMirror mirror in actorMirrors)
                        {
                            if (mirror != null)
                            {
                                mirror.headAnimator.SetTrigger("StopTalking");
                            }
                        }
                        // The after-text emotion is only applied when a head animator exists, and
                        // it carries into the next piece when that piece's prefix is normal, since
                        // SetEmotion ignores normal.
                        if (emotionMessage.suffixEmotion != ActorEmotions.normal)
                        {
                            yield return new WaitForSeconds(0.01f);
                            yield return StartCoroutine(SetEmotion(emotionMessage.suffixEmotion));
                            keepSuffixEmotion = true;
                        }
                    }
                    
                    // Holds the finished piece on screen with a blinking cursor until something
                    // sets skipSpeech; with no skip the piece never closes.
                    while (skipSpeech != true)
                    {
                        speechTextUI.text = speechTextUI.text.Replace(flashingCursor, blankCursor);
                        yield return new WaitForSeconds(0.3f);

                        speechTextUI.text = speechTextUI.text.Replace(blankCursor, flashingCursor);
                        yield return new WaitForSeconds(0.3f);
                    }

                    skipSpeech = false;
                    // clear text field
                    speechTextUI.text = string.Empty;

                    // The bubble is hidden between pieces and shown again by the next piece's
                    // ShowUI.
                    ActorSpeech.ii.HideUI();
                }
            }
            else
            {
                // Without animation each piece replaces the text at once and stays for a time from
                // GetWordsPerSecond; skips, tags, emotions and head triggers are not handled on
                // this path.
                string[] splittedText = Utilities.splitString(message);
                TALKING = true;

                for (int i = 0; i < splittedText.Length; i++)
                {
                    this.speechTextUI.text = splittedText[i];
                    yield return new WaitForSeconds(Utilities.GetWordsPerSecond(splittedText[i]));
                }
            }

            // Leftover triggers are cleared so the next line starts from a clean animator state.
            if (headAnimator)
            {
                headAnimator.ResetTrigger("StopTalking");
                headAnimator.ResetTrigger("StartTalking");
                headAnimator.ResetTrigger("ChangeState");
            }

            // clear text field
            speechTextUI.text = string.Empty;

            // Releasing TALKING here lets the next queued SaySomething of this actor begin.
            TALKING = false;
            ActorSpeech.ii.HideUI();

            VELRALIX_GameState.ii.SOMEONETALKING = false;

            if (VELRALIX_GameOptions.ii.stopMovementWhenTalking)
            {
                VELRALIX_GameState.ii.BUSY = false;
            }
        }

        /// <summary>
        /// Generic MoveTo method
        /// </summary>
        /// <param name="coordinates"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public IEnumerator MoveTo(Vector2 coordinates, float speed)
        {
            // Facing is set toward the target before walking, even when the room is not walkable
            // and no move happens. The target is a Vector2, so a Vector3 passed in loses its z.
            if (coordinates.x < this.transform.position.x && FACINGRIGHT == true)
            {
                Flip();
            }

            if (coordinates.x > this.transform.position.x && FACINGRIGHT == false)
            {
                Flip();
            }

            if (RoomManager.ii.ActiveRoom.IsWalkable == false)
            {
                Debug.Log("No grid Set Up, Aborting");
            }
            else
            {
                // FindPath fills the shared WalkableArea grid path that MoveAlongPath then walks.
                WalkableArea.ii.FindPath(this.transform.position, coordinates);

                if (WALKING )
                {
                    // Stops only the previous walk, so a speech in progress goes on.
                    StopCoroutine(walkAlongPath);
                }

                // A stopped walk never reaches its own reset of LOCKED and WALKING, but the new
                // walk sets both again right here.
                LOCKED = true;
                WALKING = true;
                walkAlongPath = MoveAlongPath(this.transform.position, speed);
                yield return StartCoroutine(walkAlongPath);
            }

            // This 0.1 s wait also runs when no move was possible.
            yield return new WaitForSeconds(.1f);
        }

        /// <summary>
        /// Given the pathfinding array, this method moves the ACtor
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        IEnumerator MoveAlongPath(Vector2 startPosition, float speed)
        {
            Vector3 previousPosition = Vector3.zero;
            Vector3 finalPos = Vector3.zero;

            // Each node takes the same number of frames whatever its distance: timer grows by
            // deltaTime * speed * 10, so speed 2 at 60 fps adds about 0.33 per frame and a node is
            // reached in three to four frames.
            for (int i = 0; i < WalkableArea.ii.grid.path.Count; i++)
            {
                float timer = 0f;

                while (timer <= 1)
                {
                    if (this.stopWalking)
                    {
                        break;
                    }

                    timer += Time.deltaTime * speed * 10;
                    // Lerp clamps timer to 1, so a last step past 1 lands on the node instead of
                    // overshooting it.
                    Vector3 newPos = Vector3.Lerp(startPosition, WalkableArea.ii.grid.path[i].worldPosition, timer);

                    // Logs when the position did not change since the last frame, such as when two
                    // path nodes share a place.
                    if (newPos == previousPosition)
                    {
                        Debug.Log("Im Stuck");
                    }

                    this.transform.position = newPos;
                    previousPosition = newPos;

                    yield return new WaitForEndOfFrame();
                }

                // stopWalking is cleared here, so one StopWalking call ends one walk; the actor
                // stays where it stopped, possibly between nodes.
                if (this.stopWalking)
                {
                    this.stopWalking = false;
                    break;
                }

                finalPos = WalkableArea.ii.grid.path[i].worldPosition;

                // Snapping to the node removes any small gap left by the last lerp step.
                this.transform.position = finalPos;

                // The next segment starts from this node; stored as a Vector2, it drops the node's
                // z.
                startPosition = WalkableArea.ii.grid.path[i].worldPosition;

            }

            // Waits one frame before the walk is reported finished.
            yield return false;
            WALKING = false;
            LOCKED = false;
        }

        /// <summary>
        /// Wait for the given time
        /// </summary>
        /// <returns></returns>
        IEnumerator Wait(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
        }

        /// <summary>
        /// Only assigned renderers are toggled, hiding or showing the actor without disabling its
        /// scripts.
        /// </summary>
        public void RenderSprites(bool condition)
        {
            if (bodySpriteRenderer != null)
            {
                bodySpriteRenderer.enabled = condition;
            }

            if (headSpriteRenderer != null)
            {
                headSpriteRenderer.enabled = condition;
            }
        }

        public void UseCloseUpCamera(bool useCam)
        {
            CloseUp = useCam;
        }

        /// <summary>
        /// Backing value for CloseUp; it only becomes true when a close-up camera is assigned.
        /// </summary>
        private bool _closeUp;
        /// <summary>
        /// if true, the character speech will render with the close-up cam
        /// </summary>
        [Show]
        public bool CloseUp
        {
            get { return this._closeUp; }
            set
            {
                // SaySomething writes to speechTextUI on every letter, so switching mid-line sends
                // the rest of that line to the other camera's Text.
                if (CloseUpCamera != null)
                {
                    CloseUpCamera.cam.enabled = value;
                    if (value == true)
                    {
                        speechTextUI = closeUpCamSpeechTextUI;
                    }
                    if (value == false)
                    {
                        speechTextUI = mainCamSpeechTextUI;
                    }

                    this._closeUp = value;
                }
                else
                {
                    // Without a camera the request is refused and speechTextUI is left as it was.
                    this._closeUp = false;
                    Debug.LogError("No close up camera defined for this actor: " + this.actorName);
                }

            }
        }

        public void StopWalking()
        {
            this.stopWalking = true;
        }

        /// <summary>
        /// Returns the vector with z set to its y, so (3, 2, 0) becomes (3, 2, 2).
        /// </summary>
        Vector3 UpdateZAxis(Vector3 vector)
        {
            return new Vector3(vector.x, vector.y, vector.y);
        }

        /// <summary>
        /// Static, so it reaches every actor currently typing or waiting on a blinking cursor;
        /// skipSpeech describes what each state does with it.
        /// </summary>
        public static void SkipNextText( bool condition )
        {
            skipSpeech = condition;
        }

        #region TransitionHandling
        /// <summary>
        /// Flip the player
        /// </summary>
        public void Flip()
        {
            // Negating the x scale mirrors the sprites and every child, so facing and scale sign
            // change together only here.
            FACINGRIGHT = !FACINGRIGHT;
            Vector3 theScale = transform.localScale;
            theScale.x *= -1;
            transform.localScale = theScale;
        }
        #endregion
        
        /// <summary>
        /// Sync the walking state of the actor with the animator
        /// </summary>
        public void SyncWithAnimator()
        {
            if (!bodyAnimator)
            {
                return;
            }

            // The animator's current value is compared, so a call with no change in walking state
            // sets nothing.
            bool state = bodyAnimator.GetBool(animatorWalkingParameter);

            if (bodyAnimator != null && state != WALKING)
            {
                bodyAnimator.SetBool(animatorWalkingParameter, WALKING);

                foreach (ActorMirror mirror in actorMirrors)
                {
                    // Mirrors outside the active room are skipped and are only updated later if
                    // WALKING changes again.
                    if (mirror != null && RoomManager.ii.ActiveRoom == mirror.GetRoom())
                    {
                        mirror.bodyAnimator.SetBool(animatorWalkingParameter, WALKING);
                    }
                }
            }
        }
        
        /// <summary>
        /// Set the current emotion tied to animator
        /// </summary>
        /// <param name="emotion"></param>
        public IEnumerator SetEmotion(ActorEmotions emotion)
        {
            // Normal is treated as no change, so this method never sets an actor back to normal.
            if (emotion == ActorEmotions.normal)
            {
                yield break;
            }

            if (!headAnimator)
            {
                yield break;
            }

            // An emotion missing from the defaults table is still applied through
            // GetActorEmotionAnimatorID after a warning, then control goes on to the change check
            // below.
            if (VELRALIX_Defaults.ii.ActorEmotionAnimatorID.ContainsKey(emotion) == false)
            {
                Debug.LogWarning("I couldn't find The animation " + emotion + " \n Be sure to add it in [Defaults]. Using default.");
                headAnimator.SetInteger("Emotion", Utilities.GetActorEmotionAnimatorID(emotion));

                // The trigger fires a moment after the integer is set, on the actor and then on
                // each mirror in turn, each mirror adding another 0.01 s.
                yield return new WaitForSeconds(0.01f);
                headAnimator.SetTrigger("ChangeState");

                foreach (ActorMirror mirror in actorMirrors)
                {
                    if (mirror != null)
                    {
                        mirror.headAnimator.SetInteger("Emotion", Utilities.GetActorEmotionAnimatorID(emotion));
                        yield return new WaitForSeconds(0.01f);
                        mirror.headAnimator.SetTrigger("ChangeState");
                    }
                }
            }

            // Recording the emotion makes a repeat request for the same emotion do nothing.
            if (emotion != actorEmotion)
            {
                actorEmotion = emotion;
                headAnimator.SetInteger("Emotion", Utilities.GetActorEmotionAnimatorID(emotion));
                
                yield return new WaitForSeconds(0.01f);
                headAnimator.SetTrigger("ChangeState");

                foreach (ActorMirror mirror in actorMirrors)
                {
                    if (mirror != null)
                    {
                        mirror.headAnimator.SetInteger("Emotion", Utilities.GetActorEmotionAnimatorID(emotion));
                        yield return new WaitForSeconds(0.01f);
                        mirror.headAnimator.SetTrigger("ChangeState");
                    }
                }
                Debug.Log(this.actorName + " is now " + actorEmotion.ToString());
                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Make actor look at interactive Object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public IEnumerator FaceObject(InteractiveObject obj)
        {
            // Turns toward obj and then waits 0.1 s, so callers yielding on it pause briefly even
            // when no flip was needed.
            if (obj.transform.position.x < this.transform.position.x && FACINGRIGHT == true)
            {
                Flip();
            }

            else if ((obj.transform.position.x > this.transform.position.x && FACINGRIGHT == false))
            {
                Flip();
            }

            yield return new WaitForSeconds(.1f);
        }

        /// <summary>
        /// Both wait helpers poll every 0.1 s, so they can end up to that long after the state
        /// changes.
        /// </summary>
        public IEnumerator WaitWhileWalking()
        {
            while (WALKING == true)
            {
                yield return new WaitForSeconds(.1f);
            }
        }

        public IEnumerator WaitWhileTalking()
        {
            while (TALKING == true)
            {
                yield return new WaitForSeconds(.1f);
            }
        }

        /// <summary>
        /// Set this actor speech color with 3 numbers
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public void SetSpeechColor(float r, float g, float b)
        {
            // Color takes components in the 0 to 1 range with alpha 1; the new colour applies from
            // the next ISay.
            this.speechTextColor = new Color(r, g, b);
        }

        /// <summary>
        /// Set this actor speech color with a color argument
        /// </summary>
        /// <param name="color"></param>
        public void SetSpeechColor(Color color)
        {
            this.speechTextColor = color;
        }


        /// <summary>
        /// If actor mirrors are set, we need to keep their head animation in sync
        /// </summary>
        /// <param name="_actorMirrors"></param>
        /// <returns></returns>
        public IEnumerator UpdateActorMirrors(List<ActorMirror> _actorMirrors)
        {
            // Only mirrors are triggered here; SaySomething has already set StartTalking on this
            // actor's own head before calling this.
            foreach (ActorMirror mirror in _actorMirrors)
            {
                if (mirror != null)
                {
                    mirror.headAnimator.SetTrigger("StartTalking");
                }
            }
            yield return new WaitForSeconds(.05f);
        }
        #endregion
    }
    

}
