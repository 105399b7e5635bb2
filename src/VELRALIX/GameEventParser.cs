/*
 * Turns one line of cutscene script into actions, run as a Unity coroutine in three stages: quest
 * tags like <Quest.var = value>, then command tags like <Name(args)> in the order they appear,
 * then any leftover text spoken by an actor. Each command tag's argument list is split on commas
 * and dispatched by name to a helper. The helper checks the count, looks up objects, actors or
 * rooms in VELRALIX_Defaults.ii by key, fills an event object and waits on its IExecute coroutine
 * started through CutsceneController.ii. The currentActor field carries the last named speaker
 * across calls, and callerAction is handed to WalkTo moves.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace VELRALIX
{
    /// <summary>
    /// Its only state is the two public fields below, so one instance can be fed script lines one
    /// after another and keeps the last speaker between them.
    /// </summary>
    public class GameEventParser
    {
        /// <summary>
        /// Set whenever a ::Actor:: speech line is spoken and reused by later lines that carry
        /// plain text with no speaker. It stays null until the first such line; if it is still null
        /// when plain text arrives, the player is used and stored here.
        /// </summary>
        public Actor currentActor;
        /// <summary>
        /// Read only by WalkTo, which copies it into each MoveToObject event it builds; nothing in
        /// this class assigns it.
        /// </summary>
        public Actions callerAction;

        /// <summary>
        /// Main entry point, meant to be run as a coroutine. Each yield inside hands control back
        /// to Unity, so one script line can span many frames. A yield break anywhere in this method
        /// ends the whole line, including any tags and speech that come after the point where it
        /// stopped. With skipSpeech true, only the tags are run and the remaining text is never
        /// spoken.
        /// </summary>
        public IEnumerator IParseGameEvent(string message, bool skipSpeech = false)
        {
          
            // An empty line does nothing beyond the log and finishes at once.
            if (message.Length < 1)
            {
                Debug.Log("End of Parse ");
                yield break;
            }
            // A line starting with two slashes is a script comment and is skipped whole, tags
            // included.
            if (message[0] == '/' && message[1] == '/')
            {
                Debug.Log("Commented Line: " + message);
                yield break;

            }


            // Group 1 is the quest name and group 2 the variable, both word characters split by a
            // dot. Group 3 is the operator, tried as ==, then !=, then =. Group 4 is greedy, so
            // the value runs up to the last '>' on the line, and group 5 is what follows. Example:
            // "<Intro.met = true>" gives quest "Intro", var "met", comparison "=", value "true"
            // and an empty outcome.
            MatchCollection QuestMatches = Regex.Matches(message, @"\<(\w*?)\.(\w*)(?:\s*)(==|!=|=)(?:\s*)(.*)\>(.*)");
            foreach (Match match in QuestMatches)
            {
                string quest = match.Groups[1].Value;
                string var = match.Groups[2].Value;
                string comparison = match.Groups[3].Value;
                string comparisonValue = match.Groups[4].Value;
                string comparisonOutcome = match.Groups[5].Value;

                //New Quest
                //CREATE if doesnt exist
                if (comparison == "=")
                {
                    // Only the plain "=" form touches the quest list: a quest name that GetQuest
                    // does not find is created, initialized and added to questList under that same
                    // name. The == and != forms are only captured and logged below.
                    if (QuestManager.ii.GetQuest(quest) == null)
                    {
                        Quest newQuest = new Quest(quest);
                        newQuest.Initialize();
                        QuestManager.ii.questList.Add(quest, newQuest);
                    }
                    var QuestINSTANCE = QuestManager.ii.GetQuest(quest);
                }

                Debug.Log("1: " + quest);
                Debug.Log("2: " + var);
                Debug.Log("3: " + comparison);
                Debug.Log("4: " + comparisonValue);
                Debug.Log("5: " + comparisonOutcome);
            }



            // Both groups are lazy, so the name stops at the first '(' and the parameters stop at
            // the first ")>". Example: "<Wait(2)><FadeIn(1)>" yields two matches, ("Wait", "2")
            // and ("FadeIn", "1"), handled in that order.
            MatchCollection Matches = Regex.Matches(message, @"\<(.*?)\((.*?)\)\>");
            foreach (Match match in Matches)
            {
                string Method = match.Groups[1].Value;
                string Parameters = match.Groups[2].Value;
                // Split never returns an empty array: "<FadeOut()>" gives one empty string, so a
                // one-parameter command still passes its count check. Spaces around commas are
                // kept, which is why Say and Animate strip whitespace themselves. A comma inside a
                // value always starts a new parameter.
                string[] splittedParameters = Parameters.Split(',');


                #region Music Events
                // Music and Quest use Contains and are tested before every exact name, so any
                // method name holding those words goes to them. "GetQuestStatus", for example,
                // reaches QuestEvents through this test. These helpers are yielded as nested
                // IEnumerators on this same coroutine rather than started separately.
                if (Method.Contains("Music"))
                {
                    yield return MusicEvents(Method, splittedParameters);
                }

                #endregion

                #region Quest Events
                else if (Method.Contains("Quest"))
                {
                    yield return QuestEvents(Method, splittedParameters);
                }
                #endregion

                #region Color Events
                else if (Method == "Color")
                {
                    yield return ColorEvents(Method, splittedParameters);
                }
                #endregion
                #region CloseOn Events
                else if (Method == "CloseOn")
                {
                    // This and the branches below start the helper on CutsceneController.ii and
                    // yield the result, so the parser resumes only after that coroutine has ended.
                    // A yield break inside a helper ends only the helper; the parser then goes on
                    // to the next tag.
                    yield return CutsceneController.ii.StartCoroutine(CloseOn(splittedParameters));
                }
                #endregion

                #region WalkTo Events
                else if (Method == "WalkTo")
                {
                    yield return CutsceneController.ii.StartCoroutine(WalkTo(Method, splittedParameters));
                }
                #endregion

                #region LookAt Events
                else if (Method == "LookAt")
                {
                    yield return CutsceneController.ii.StartCoroutine(LookAt(splittedParameters));
                }
                #endregion

                #region Default Events
                else if (Method == "Default")
                {
                    // Default takes no arguments, and anything inside its parentheses is ignored.
                    var Event = new DefaultCamera();
                    yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
                }
                #endregion

                #region FadeOUt Events
                else if (Method == "FadeOut")
                {
                    // A wrong count here is handled inline, so the yield break ends the whole line
                    // rather than just this tag.
                    if (splittedParameters.Length != 1)
                    {
                        Debug.LogError("Incorrect Number of parameters for" + Method + " : Expecting 1 but it has " + splittedParameters.Length + " Aborting!");
                        yield break;
                    }

                    float fadeSpeed;
                    // A missing or unparseable value falls back to 5. Example: "<FadeOut(2.5)>"
                    // gives fadeTime 2.5, while "<FadeOut()>" passes the count check with one
                    // empty string and gets 5.
                    var hasSpeed = float.TryParse(splittedParameters[0], out fadeSpeed);
                    if (!hasSpeed)
                    {
                        fadeSpeed = 5;
                    }

                    var Event = new FadeOut();
                    Event.fadeTime = fadeSpeed;
                    yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
                }
                #endregion

                #region FadeIn Events
                else if (Method == "FadeIn")
                {
                    // Same rules as FadeOut: exactly one parameter element, and a default of 5
                    // when it does not parse.
                    if (splittedParameters.Length != 1)
                    {
                        Debug.LogError("Incorrect Number of parameters for" + Method + " : Expecting 1 but it has " + splittedParameters.Length + " Aborting!");
                        yield break;
                    }

                    float fadeSpeed;
                    var hasSpeed = float.TryParse(splittedParameters[0], out fadeSpeed);
                    if (!hasSpeed)
                    {
                        fadeSpeed = 5;
                    }

                    var Event = new FadeIn();
                    Event.fadeTime = fadeSpeed;
                    yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
                }
                #endregion

                #region Wait Events
                else if (Method == "Wait")
                {
                    // Wait validates and parses its own parameter, so a bad value there skips only
                    // this tag and the line continues.
                    yield return CutsceneController.ii.StartCoroutine(Wait(splittedParameters));
                }
                #endregion


                #region Zoom Events
                else if (Method == "Zoom")
                {
                    // Zoom builds a non-waiting zoom event, while Zoom_w below requires both a
                    // speed and a time and waits for the zoom to end.
                    yield return CutsceneController.ii.StartCoroutine(Zoom(splittedParameters));
                }

                else if (Method == "Zoom_w")
                {
                    yield return CutsceneController.ii.StartCoroutine(Zoom_w(splittedParameters));
                }
                #endregion

                #region PanCloseON Event
                else if (Method == "PanCloseOn")
                {
                    yield return CutsceneController.ii.StartCoroutine(PanCloseOn(splittedParameters));
                }
                #endregion

                #region PanTo Event
                else if (Method == "PanTo")
                {
                    yield return CutsceneController.ii.StartCoroutine(PanTo(splittedParameters));
                }
                #endregion

                #region SetActiveRoom Event
                else if (Method == "CutTo" || Method == "SetActiveRoom")
                {
                    // CutTo and SetActiveRoom are two names for the same room switch; the Fading
                    // pair below works the same way.
                    yield return CutsceneController.ii.StartCoroutine(SetActiveRoom(splittedParameters));
                }
                #endregion 

                #region SetActiveRoomFading Event
                else if (Method == "CutToFading" || Method == "SetActiveRoomFading")
                {
                    yield return CutsceneController.ii.StartCoroutine(SetActiveRoomFading(splittedParameters));
                }
                #endregion 
                #region Say Event

                else if (Method == "Say")
                {
                    // Say takes an actor key, the speech text and an optional color key. Because
                    // parameters are split on commas, the speech cannot contain a comma without
                    // changing the count and aborting the whole line.
                    if (splittedParameters.Length != 2 && splittedParameters.Length != 3)
                    {
                        Debug.LogError("Incorrect Number of parameters for" + Method + " : Expecting 2, BUT it has " + splittedParameters.Length + " Aborting!");
                        yield break;
                    }

                    for (int i = 0; i < splittedParameters.Length; i++)
                    {
                        // Every space is removed from each parameter, the speech text included, so
                        // the actor and color keys match their dictionary keys exactly.
                        splittedParameters[i] = splittedParameters[i].Replace(" ", string.Empty);
                    }


                    Actor actor = null;
                    // On a miss TryGetValue leaves actor null, which the next check turns into a
                    // warning and an abort of the whole line.
                    VELRALIX_Defaults.ii.DialoggerActors.TryGetValue(splittedParameters[0], out actor);

                    if (actor == null)
                    {
                        Debug.LogWarning("No actor " + splittedParameters[0] + " is defined in [S2]Defaults. Make sure you add it to the list and map it to a Actor object. Aborting!");
                        yield break;
                    }

                    if (splittedParameters[1] == null)
                    {
                        yield break;
                    }


                    string speech = splittedParameters[1];


                    // The actor's color is saved before the optional override so it can be
                    // restored once the line has been spoken. An unknown color key only warns and
                    // keeps the current color.
                    Color previousColor = actor.speechTextColor;
                    if (splittedParameters.Length > 2 && VELRALIX_Defaults.ii.Colors.ContainsKey(splittedParameters[2]))
                    {
                        Color newColor = VELRALIX_Defaults.ii.Colors[splittedParameters[2]];
                        actor.SetSpeechColor(newColor);
                    }
                    else if (splittedParameters.Length > 2 && !VELRALIX_Defaults.ii.Colors.ContainsKey(splittedParameters[2]))
                    {
                        Debug.LogWarning("No color " + splittedParameters[2] + " defined in defaults. Using actor's current color.");
                    }


                    // The parser waits here until ISay finishes, so the override color stays in
                    // place for the whole speech and is put back afterwards.
                    yield return CutsceneController.ii.StartCoroutine(actor.ISay(speech));

                    actor.SetSpeechColor(previousColor);
                    Debug.Log("Scriptlet!!!");
                }

                #endregion

                #region Animation

                else if (Method == "Animate")
                {
                    // Animate passes waitEnd false, so any third parameter is ignored; the waiting
                    // variant below is the only one that reads an ending state.
                    yield return CutsceneController.ii.StartCoroutine(Animate(splittedParameters, false));
                }
                else if (Method == "Animate")
                {
                    yield return CutsceneController.ii.StartCoroutine(Animate(splittedParameters, false));
                }
                else if (Method == "Animate_w")
                {
                    yield return CutsceneController.ii.StartCoroutine(Animate(splittedParameters, true));
                }

                #endregion 


                #region ScreenShake &  ScreenShake_w
                //ScreenShake
                else if (Method == "ScreenShake")
                {
                    // ScreenShake and ScreenShake_w share one helper and differ only in the
                    // waitEnd flag they pass on to the event.
                    yield return CutsceneController.ii.StartCoroutine(ScreenShake(splittedParameters,false));
                }

                else if (Method == "ScreenShake_w")
                {
                    yield return CutsceneController.ii.StartCoroutine(ScreenShake(splittedParameters, true));
                }
                #endregion



                #region Gloal Vars
                //Favour
                else if (Method == "Favour")
                {
                    Debug.LogWarning("NOT IMPLEMENTED YET");
                }          
                #endregion

                #region Locking
                //Locking CloseOn
                else if (Method == "Unlock")
                {
                    // Unlock looks the object up itself and does nothing, with no warning, when
                    // the key is unknown.
                    yield return CutsceneController.ii.StartCoroutine(Unlock(splittedParameters));
                }
                #endregion

                #region Actions
                ////ExecuteExamine 
                else if (Method == "ExecuteAction")
                {
                    // ExecuteAction takes an object key and one of Examine, Use, Talk or Take.
                    // Each action runs only if the object carries the matching component; any
                    // other combination just logs a warning, and the line goes on.
                    if (splittedParameters.Length != 2)
                    {
                        Debug.Log("[Error]" + Method + ":  Incorrect Number of parameters for : Expecting 2. Found " + splittedParameters.Length + " . Aborting!");
                        yield break;
                    }

                    BaseObject baseObject;
                    var hasObject = VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(splittedParameters[0], out baseObject);

                    if (hasObject)
                    {
                        if (splittedParameters[1] == "Examine" && baseObject.GetComponent<Examinable>() != null)
                        {
                     

                                // Before an examine runs, a walking player is stopped, but only
                                // when the stopMovementWhenTalking option is set.
                                if (VELRALIX_Player.ii.WALKING && VELRALIX_GameOptions.ii.stopMovementWhenTalking)
                                {
                                    VELRALIX_Player.ii.StopWalking();
                                }
                         
                          
                            // Examine, Use and Take call Execute directly and do not wait on
                            // anything, so the next tag starts straight away; only Talk below is
                            // waited on.
                            baseObject.GetComponent<Examinable>().Execute();


                        }

                        else if (splittedParameters[1] == "Use" && baseObject.GetComponent<Usable>() != null)
                        {
                            baseObject.GetComponent<Usable>().Execute();
                        }

                        else if (splittedParameters[1] == "Talk" && baseObject.GetComponent<NPC>() != null)
                        {
                            Debug.Log("TALK");
                            // The NPC component gates this branch, but the coroutine comes from
                            // the object's VELRALIX_Dialogue component, so a talkable object needs
                            // both.
                            yield return CutsceneController.ii.StartCoroutine(baseObject.GetComponent<VELRALIX_Dialogue>().IBegin());
                        }

                        else if (splittedParameters[1] == "Take" && baseObject.GetComponent<Item>() != null)
                        {
                            baseObject.GetComponent<Item>().Execute();
                        }
                        else
                        {
                            Debug.LogWarning("No action " + splittedParameters[1] + " Possible on this object, maybe because is not recognized, or the object doenst have that module applied");
                        }
                    }
                    else
                    {
                        Debug.LogWarning("No Object " + splittedParameters[0] + " found on defaults. Make sure you add it on the list");
                    }
                }
                #endregion
                #region Movement

                else if (Method == "MoveFromTo" || Method == "MoveTo")
                {
                    // MoveTo and MoveFromTo share one helper, which tells the two forms apart by
                    // parameter count rather than by name.
                    yield return MoveTo(Method, splittedParameters);
                }



                #endregion
                // Removes every copy of the handled tag's text so that only speech text is left
                // after the loop. Names that match no branch are removed too, so they disappear
                // silently. Example: "<Wait(1)>::Bob::Hi" leaves "::Bob::Hi".
                message = message.Replace(match.Groups[0].Value, string.Empty);
                // A short pause between tags; WaitForSeconds always resumes on a later frame, so
                // each tag gets at least one frame boundary.
                yield return new WaitForSeconds(0.001f);
            }


            //PROCESS SAY LINES
            if (skipSpeech || message == string.Empty || message == null)
            {
                // Stops here when the caller asked for tags only, or when stripping the tags left
                // nothing to say.
                yield break;

            }

            // The first alternative matches "::Actor(color)::text" into groups 1 to 3, and the
            // second matches "::Actor::text" into groups 4 and 5. Example: "::Bob(red)::Hello"
            // gives Bob, red and Hello, while "::Bob::Hello" gives Bob and Hello with no color.
            MatchCollection SayMatches = Regex.Matches(message, @"::(.*?)\((.*?)\)::(.*)|::(.*?)::(.*)");
            foreach (Match match in SayMatches)
            {
                //If Method found then we are specifying actors / colors / etc
        
                string SpeechColor = string.Empty;
                string ActorName;
                string Message;

                // All three of groups 1 to 3 succeed only when the colored form matched, so this
                // test picks which set of groups to read.
                if (match.Groups[1].Success && match.Groups[2].Success && match.Groups[3].Success)
                {
                    ActorName = match.Groups[1].Value;
                    SpeechColor = match.Groups[2].Value;
                    Message = match.Groups[3].Value;
                }
                else
                {
                    ActorName = match.Groups[4].Value;
                    Message = match.Groups[5].Value;

                    Debug.Log("msg: " + message + "--> Actor : " + ActorName);
                }

       
                Actor actor = null;
                // An unknown speaker name ends the whole line with a warning, and nothing is said.
                VELRALIX_Defaults.ii.DialoggerActors.TryGetValue(ActorName, out actor);
                if (actor == null)
                {
                    Debug.LogWarning("No actor " + ActorName + " is defined in [S2]Defaults. Make sure you add it to the list and map it to a Actor object. Aborting!");
                    yield break;
                }


                // When no color is given, SpeechColor stays empty: the override is skipped and so
                // is the warning, and the actor keeps its current color.
                Color previousColor = actor.speechTextColor;
                Color newColor = new Color(0, 0, 0);
                if (VELRALIX_Defaults.ii.Colors.ContainsKey(SpeechColor))
                {
                    newColor = VELRALIX_Defaults.ii.Colors[SpeechColor];
                    actor.SetSpeechColor(newColor);
                }
                else if (SpeechColor != string.Empty)
                {
                    Debug.LogWarning("No color " + SpeechColor + " defined in defaults. Using actor's current color.");
                }

                // The text after the second "::" replaces message, and the speaker is remembered
                // in currentActor so that later lines without a speaker reuse it.
                message = Message;
                currentActor = actor;
                yield return CutsceneController.ii.StartCoroutine(currentActor.ISay(message));
                actor.SetSpeechColor(previousColor);
                // Ends after the first speech match, so a line speaks at most once through this
                // path and never also reaches the plain-text fallback below.
                yield break;
                //THERE IS A BETTER WAY OF DOING THIS, ITS JUST THAT THE PARSERS IS DISGUSTING
                //since the IParseGameEvent is sliced in multiple smaller things thanks 
                //to unity's stupid order of execution on coroutines, i have to isolate the process
                //of saying a phrase, besides any scriptlet processing at least for now
            }

            //CHeck if name its there, should be !
            if (string.IsNullOrEmpty(message) || message.Trim().Length == 0)
            {
                // Leftover text made only of whitespace ends the line silently.
                Debug.Log("Skipping empty line old");
                yield break;
            }

            //if none, then use the last one.
            if (currentActor == null)
            {
                // With no speaker named on this line or any earlier one, VELRALIX_Player.ii
                // speaks, and it stays in currentActor for later lines.
                currentActor = VELRALIX_Player.ii;
            }
            yield return CutsceneController.ii.StartCoroutine(currentActor.ISay(message));

            yield return new WaitForSeconds(0.001f);
        }

        /// <summary>
        /// Takes an object key, an animator trigger and, for the waiting variant, an optional
        /// ending state. The key is looked up in interactiveObjects rather than among the actors,
        /// and the object must carry an Animator. Example: "&lt;Animate_w(Door,Open,Opened)&gt;"
        /// fires trigger Open and passes Opened as the ending state.
        /// </summary>
        public IEnumerator Animate(string[] splittedParameters, bool waitEnd)
        {
            //[Animate(Actor, trigger[, endingState])]

            if (splittedParameters.Length != 2 && splittedParameters.Length != 3)
            {
                Debug.LogError("Incorrect Number of parameters for Animate : Expecting  2, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }
            //Removing spaces at the end or at the start.
            splittedParameters[1] = Regex.Replace(splittedParameters[1], @"\s+", string.Empty);

            bool hasAnimator = false;

            BaseObject baseObject;
            // The key is used exactly as split; only the trigger has its whitespace stripped
            // above.
            var hasObject = VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(splittedParameters[0], out baseObject);
            Animator animator;

            if (hasObject && baseObject.gameObject.GetComponent<Animator>() != null)
            {
                animator = baseObject.gameObject.GetComponent<Animator>();
                hasAnimator = true;
            }
            else
            {
                Debug.LogWarning("Animate: No Object " + splittedParameters[0] + " found, or it has no animator. Aborting");
                yield break;
            }

            string trigger = splittedParameters[1];

            var Event = new Animate();

            if (waitEnd)
            {
                // Without a third parameter the state is empty, and Animate skips the wait.
                string endingState = splittedParameters.Length == 3 ? splittedParameters[2] : string.Empty;
                Event.endingState = endingState;
            }

            // The animator is always assigned at this point, because the only path that skips the
            // assignment leaves through yield break.
            Event.animator = animator;
            Event.trigger = trigger;
            Event.waitEnd = waitEnd;

            yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
        }

        /// <summary>
        /// Takes a single object key and hands the object to an Unlock event, waiting until that
        /// event has finished.
        /// </summary>
        public IEnumerator Unlock(string[] splittedParameters)
        {
            if (splittedParameters.Length != 1)
            {
                Debug.LogError("Incorrect Number of parameters for ClosingOn: Expecting 1, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }

            BaseObject baseObject;
            var hasObject = VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(splittedParameters[0], out baseObject);
            if (hasObject)
            {
                var Event = new Unlock();
                Event.baseObject = baseObject;
                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }
        }


        /// <summary>
        /// Takes an object key and an optional margin that defaults to 0.5 when no second parameter
        /// is given.
        /// </summary>
        public IEnumerator CloseOn(string[] splittedParameters)
        {
            if (splittedParameters.Length != 1 && splittedParameters.Length != 2)
            {
                Debug.LogError("Incorrect Number of parameters for ClosingOn: Expecting 1 or 2, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }

            float margin = 0.5f;
                       
            BaseObject baseObject;
            var hasObject = VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(splittedParameters[0], out baseObject);

            if (splittedParameters.Length == 2)
            {
                // TryParse writes 0 on failure, so a second parameter that does not parse gives a
                // margin of 0, not 0.5.
                var hasMargin = float.TryParse(splittedParameters[1], out margin);
            }
         

            if (hasObject)
            {
                var Event = new CloseOn();
                Event.baseObject = baseObject;
                Event.margin = margin;

                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }
            else
            {
                Debug.LogWarning("No Object " + splittedParameters[0] + " found mapped on DEFAULTS. Please map an object to this Key or check the obj unique Name. Aborting!");
            }
        }

        /// <summary>
        /// The first parameter is an object key and the second an actor key. Both must resolve, or
        /// the event is skipped with a warning and the line continues.
        /// </summary>
        public IEnumerator LookAt(string[] splittedParameters)
        {
            if (splittedParameters.Length != 2)
            {
                Debug.LogError("Incorrect Number of parameters for Lookat: Expecting or 2, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }


            BaseObject baseObject;
            var hasObject = VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(splittedParameters[0], out baseObject);

            Actor actor;
            var hasActor = VELRALIX_Defaults.ii.DialoggerActors.TryGetValue(splittedParameters[1], out actor);
            if (hasObject && hasActor)
            {
                var Event = new LookAt();
                Event.obj = baseObject;
                Event.actor = actor;
                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }
            else
            {
                Debug.LogWarning("No Object " + splittedParameters[0] + " found mapped on DEFAULTS. Please map an object to this Key or check the obj unique Name. Aborting!");
            }

        }



        /// <summary>
        /// Parameters are positional: object key, then speed, then margin, so a margin can only be
        /// given after a speed. Example: "&lt;PanCloseOn(Door)&gt;" gives speed 1 and margin 0.75,
        /// while "&lt;PanCloseOn(Door,2)&gt;" gives speed 2 and margin 0.75.
        /// </summary>
        public IEnumerator PanCloseOn(string[] splittedParameters)
        {
            if (splittedParameters.Length != 1 && splittedParameters.Length != 2 && splittedParameters.Length != 3)
            {
                Debug.LogError("Incorrect Number of parameters for PanCloseOn : Expecting 1 2 or 3, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }
            float margin = 0;

            BaseObject baseObject;
            var hasObject = VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(splittedParameters[0], out baseObject);


            float speed;
            bool hasSpeed;

            if (splittedParameters.Length >= 2)
            {
                // A speed that does not parse becomes 0 through TryParse; the default of 1 applies
                // only when the speed is left out.
                hasSpeed = float.TryParse(splittedParameters[1], out speed);
            }
            else
            {
                speed = 1;
            }

            //IT has margin, so speed must be there.
            if (splittedParameters.Length == 3)
            {
                hasSpeed = float.TryParse(splittedParameters[2], out margin);
            }
            else
            {
                margin = 0.75f;
            }

            var Event = new PanCloseOn();

            if (hasObject)
            {
                Event.baseObject = baseObject;
                Event.speed = speed;
                Event.margin = margin;

                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }
            else
            {
                Debug.LogWarning("No Base Object " + splittedParameters[0] + "defined.");
            }
        }

        //Pan To Event
        public IEnumerator PanTo(string[] splittedParameters)
        {
            if (splittedParameters.Length != 1 && splittedParameters.Length != 2)
            {
                Debug.LogError("Incorrect Number of parameters for PanTo: Expecting 1 or 2, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }



            BaseObject baseObject;
            var hasObject = VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(splittedParameters[0], out baseObject);

            //get Base Object
            float speed;

            if (splittedParameters.Length == 2)
            {
                var hasSpeed = float.TryParse(splittedParameters[1], out speed);
            }
            else
            {
                speed = 1;

            }


            var Event = new PanTo();

            if (hasObject)
            {
                Event.baseObject = baseObject;
                Event.speed = speed;
                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }
            else
            {
                Debug.LogWarning("No Base Object " + splittedParameters[0] + "defined.");
            }


        }

        //Cut To Event
        public IEnumerator SetActiveRoom(string[] splittedParameters)
        {
            if (splittedParameters.Length != 1)
            {
                Debug.LogError("Incorrect Number of parameters for SetActiveRoom(cutTo) : Expecting 1 or 2, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }
            Room room;

            //i TRY TO GET THE ROOM FROM THE DEFAULTS mapping
            VELRALIX_Defaults.ii.Rooms.TryGetValue(splittedParameters[0], out room);

            if (room != null)
            {
                var Event = new SetActiveRoom();
                Event.room = room;

                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());

            }
            else
            {
                Debug.LogWarning("No room <" + splittedParameters[0] + "> defined in DEFAULTS. Make sure you map the room first. Aborting!");
            }

            // The pause runs whether or not the room was found, so the parser always waits at
            // least 0.1 seconds before the next tag.
            yield return new WaitForSeconds(0.1f);
        }


        //Cut To Event
        public IEnumerator SetActiveRoomFading(string[] splittedParameters)
        {
            if (splittedParameters.Length != 1 && splittedParameters.Length != 2)
            {
                Debug.LogError("Incorrect Number of parameters for SetAxctiveRoomFading (CutToFading): Expecting 1 or 2, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }
            Room room;

            //i TRY TO GET THE ROOM FROM THE DEFAULTS mapping
            VELRALIX_Defaults.ii.Rooms.TryGetValue(splittedParameters[0], out room);


            float fadeSpeed = 0;
            bool hasSpeed = false;

            if (splittedParameters.Length == 2)
            {
                hasSpeed = float.TryParse(splittedParameters[1], out fadeSpeed);
            }


            if (!hasSpeed)
            {
                fadeSpeed = 5;
            }

            if (room != null)
            {
                var Event = new SetActiveRoomFading();
                room = VELRALIX_Defaults.ii.Rooms[splittedParameters[0]];
                Event.room = room;
                Event.fadeSpeed = fadeSpeed;

                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());

            }
            else
            {
                Debug.LogWarning("Set ACtive Room Fading : No room <" + splittedParameters[0] + "> defined in DEFAULTS. Make sure you map the room first. Aborting!");
            }

            yield return new WaitForSeconds(0.1f);
        }
          

        //Screen Shake Event
        public IEnumerator ScreenShake(string[] splittedParameters, bool waitEnd)
        {
            // Takes exactly three values, shake time, shake amount and decrease factor, each with
            // its own fallback. Example: "<ScreenShake(1,,2)>" gives time 1, amount 0.7 (the empty
            // value fails to parse) and factor 2.
            if (splittedParameters.Length != 3)
            {
                Debug.LogError("Incorrect Number of parameters for Screen shake : Expecting  3, but it has " + splittedParameters.Length + " Aborting!");
                yield break;
            }

           
            float shakeTime;
            var hasShakeTime = float.TryParse(splittedParameters[0], out shakeTime);


            float shakeAmount;
            var hasShakeAmount = float.TryParse(splittedParameters[1], out shakeAmount);


            float decreaseFactor;
            var hasDecreaseFactor = float.TryParse(splittedParameters[2], out decreaseFactor);

            if (!hasShakeTime)
            {
                shakeTime = 0;
            }

            if (!hasShakeAmount)
            {
                shakeAmount = 0.7f;
            }

            if (!hasDecreaseFactor)
            {
                decreaseFactor = 1;
            }

            var Event = new ScreenShake();
            Event.shakeTime = shakeTime;
            Event.shakeAmount = shakeAmount;
            Event.decreaseFactor = decreaseFactor;
            Event.waitEnd = waitEnd;
            yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
        }
        
        //Wait Event
        public IEnumerator Wait(string[] splittedParameters)
        {
            // This abort and the parse failure below end only the Wait coroutine, so the line
            // continues straight to its next tag without pausing.
            if (splittedParameters.Length != 1)
            {
                Debug.Log("Incorrect Number of parameters for Wait: Expecting 1, Aborting!");
                yield break;
            }

            var waitEvent = new Wait();
            float time = 0.0f;

            var parsed = float.TryParse(splittedParameters[0], out time);

            if (parsed)
            {
                waitEvent.time = time;
                yield return CutsceneController.ii.StartCoroutine(waitEvent.IExecute());
            }
            else
            {

                Debug.Log("Format exception, ant get a number from the parameters");

            }//Format exception, can't get number from parameters
        }

        //Zoom Event
        public IEnumerator Zoom(string[] splittedParameters)
        {
            // The event is built before validation, and its speed is scaled by 0.1. Example:
            // "<Zoom(5)>" gives speed 0.5 and time 0. If the speed does not parse, neither branch
            // writes speed or time, but the event still runs with the values it had when it was
            // constructed.
            var Event = new Zoom();
            //false = dont wait untill end
            Event.waitEnd = false;
            // Another for time as 1 or 2.
            if (splittedParameters.Length != 1 && splittedParameters.Length != 2)
            {
                Debug.Log("Incorrect Number of parameters for Zoom: Expecting 1 or 2, Aborting!");
                yield break;
            }
            float speed = 0;
            float time = 0;
            bool hasSpeed = false;
            bool hasTime = false;




            hasSpeed = float.TryParse(splittedParameters[0], out speed);

            //Parsse Time if it has time
            if (splittedParameters.Length == 2)
            {
                hasTime = float.TryParse(splittedParameters[1], out time);
            }

            if (hasSpeed && hasTime)
            {
                Event.speed = speed * 0.1f;
                Event.time = time;
                Debug.Log("Zoominig at: " + speed + " ");
            }
            else if (hasSpeed && !hasTime)
            {
                Event.speed = speed * 0.1f;
                Event.time = 0;
                Debug.Log("Zoominig at: " + speed + " ");
            }


            yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
        }//Zoom End

        //Zoom Event
        public IEnumerator Zoom_w(string[] splittedParameters)
        {
            // Zoom_w scales speed by 0.01, a tenth of the factor Zoom uses, and runs only when
            // both values parse. Example: "<Zoom_w(5,2)>" gives speed 0.05 and time 2; any bad
            // value means no zoom at all.
            var Event = new Zoom();
            //true =  wait untill end
            Event.waitEnd = true;


            Debug.Log(splittedParameters.Length);
            // Another for time as 1 or 2.
            if (splittedParameters.Length != 2)
            {
                Debug.Log("Incorrect Number of parameters for Zoom: Expecting 2, Aborting!");
                yield break;
            }
            float speed = 0;
            float time = 0;
            bool hasSpeed = false;
            bool hasTime = false;


            hasSpeed = float.TryParse(splittedParameters[0], out speed);
            hasTime = float.TryParse(splittedParameters[1], out time);
            

            if (hasSpeed && hasTime)
            {
                Event.speed = speed * 0.01f;
                Event.time =  time; 
                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }
         




        }//Zoom End



        #region Mucic Events
        //NOT IMPLEMENTED : 
        //Music Events 
        //<MusicLoadTrack(clipName)>

        //<MusicLoadAndPlayTrack(clipName)>

        //<MusicPlay>

        //<MusicStop>

        //<MusicPause>

        //<MusicSeek(time)(seconds)>


        //<MusicFadeOut>

        //<MusicVolume(0-100)>

        //<MusicMute>

        //<MusicUnmute>
        public IEnumerator MusicEvents(string Method, string[] splittedParameters)
        {
            if(Method == "MusicLoadTrack")
            {

            }
            if(Method == "MusicLoadAndPlayTrack")
            {

            }
            if(Method == "MusicPlay")
            {

            }
            if(Method == "MusicStop")
            {

            }
            if (Method == "MusicPause")
            {

            }
            if (Method == "MusicSeek")
            {

            }
            if (Method == "MusicFadeOut")
            {

            }
            if (Method == "MusicVolume")
            {

            }
            if (Method == "MusicMute")
            {

            }
            if (Method == "MusicUnmute")
            {

            }
            yield return new WaitForSeconds(0.01f);
        }
        #endregion

        #region MoveTo Events

        /// <summary>
        /// Takes an object key and a speed, then either target X,Y (four parameters) or source X,Y
        /// followed by target X,Y (six). The four-parameter form starts from the object's current
        /// position. Coordinates are mapped through RoomManager.ii.GetRelativeCoordinates for the
        /// active room. Example: "&lt;MoveTo(Box,10,3,4)&gt;" moves Box from where it stands toward
        /// room point (3,4).
        /// </summary>
        public IEnumerator MoveTo(string Method, string[] splittedParameters)
        {

            if (splittedParameters.Length != 6 && splittedParameters.Length != 4)
            {
                Debug.Log("[Error]" + Method + ":  Incorrect Number of parameters for : Expecting 6 or 4. Found " + splittedParameters.Length + " . Aborting!");
                yield break;
            }


            float speed = 0;

            float to_X = 0;
            float to_Y = 0;

            float from_X = 0;
            float from_Y = 0;

            bool hasToY = false;
            bool hasToX = false;

            bool hasFromY = false;
            bool hasFromX = false;
            bool hasSpeed = false;

            BaseObject baseObject;
            var hasObject = VELRALIX_Defaults.ii.interactiveObjects.TryGetValue(splittedParameters[0], out baseObject);


            //move from->to
            if (splittedParameters.Length == 4)
            {
                hasSpeed = float.TryParse(splittedParameters[1], out speed);

                hasToX = float.TryParse(splittedParameters[2], out to_X);
                hasToY = float.TryParse(splittedParameters[3], out to_Y);

                // In the four-parameter form the source comes from the object, so the source
                // checks pass whenever the object exists.
                if (hasObject)
                {
                    from_X = baseObject.transform.position.x;
                    from_Y = baseObject.transform.position.y;
                    hasFromX = true;
                    hasFromY = true;
                }
            }
            else if (splittedParameters.Length == 6)
            {
                hasSpeed = float.TryParse(splittedParameters[1], out speed);
               
                hasFromX = float.TryParse(splittedParameters[2], out from_X);
                hasFromY = float.TryParse(splittedParameters[3], out from_Y);
                hasToX = float.TryParse(splittedParameters[4], out to_X);
                hasToY = float.TryParse(splittedParameters[5], out to_Y);
                
                
            }

            // A missing or bad speed only warns and uses 1, so the move still happens as long as
            // the coordinates are valid.
            if (!hasSpeed)
            {
                Debug.LogWarning(Method + ": Couldnt parse speed. Defaultiong to 1 ");
                speed = 1;
            }


            if (hasObject && hasFromX && hasFromY && hasToX && hasToY)
            {
                //Lerp the stuff

                Vector2 from = baseObject.transform.position;
                // Only the six-parameter form maps its source through the room; the four-parameter
                // form keeps the object's world position, so the assignment below leaves it where
                // it is.
                if(splittedParameters.Length==6)
                {
                    from =RoomManager.ii.GetRelativeCoordinates(RoomManager.ii.ActiveRoom, from_X, from_Y);
                }
                
                Vector2 to = RoomManager.ii.GetRelativeCoordinates(RoomManager.ii.ActiveRoom, to_X, to_Y);

              

                Debug.Log("I will move " + baseObject.name + " from " + from + " to: " + to);
                float timer = 0;
                Vector3 DefaultPosition = baseObject.transform.position;
                baseObject.transform.position = from;

                while (timer <= 1)
                {
                    // Each pass adds Time.deltaTime times speed/10 to timer. With speed 10, timer
                    // gains one frame's deltaTime per pass and passes 1 after roughly one second
                    // of frames; with speed 1 it takes about ten seconds.
                    timer += Time.deltaTime * (speed / 10);
                    // The lerp starts from the current position, not the starting point, so each
                    // step covers a share of the distance that remains. Vector2.Lerp clamps t at
                    // 1, so once timer reaches 1 the object lands exactly on the target and the
                    // equality check below ends the loop.
                    Vector3 newPos = Vector2.Lerp(baseObject.transform.position, to, timer);
                    // Converting through Vector2 drops z, so the depth the object had before the
                    // move is put back on every step.
                    newPos.z = DefaultPosition.z;

                    baseObject.transform.position = newPos;

                    if ((Vector2)baseObject.transform.position == to)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(.01f);
                }

             
             
                
                
            }
            else
            {
                // A missing object and bad coordinates get separate warnings; either way nothing
                // moves.
                if (!hasObject)
                {
                    Debug.LogWarning("No object " + splittedParameters[0] + " Can be found in Defaults. Aborting!");
                    yield break;
                }
                Debug.LogWarning(Method + ": There are errors in the coordinates");
                yield break;
            }

            yield return new WaitForSeconds(0.01f);
        }
        #endregion

        #region Color Events
        //<Color(Actor/Message,red,green,blue)> █
        public IEnumerator ColorEvents(string Method, string[] splittedParameters)
        {
            yield return new WaitForSeconds(0.01f);
        }
        #endregion

        #region Quest Events
        //Quest Events
        //<QuestStart(quest)>
        //<QuestEnd(quest)>
        //<QuestUpdate(quest,property,value)> 
        //<GetQuestStatus(quest)>
        public IEnumerator QuestEvents(string Method, string[] splittedParameters)
        {
            if (Method == "QuestStart")
            {
                if (splittedParameters.Length != 1)
                {
                    Debug.Log("Incorrect Number of parameters for QuestStart: Expecting 1, Aborting!");
                    yield break;
                }

                var Event = new QuestStart();
                Event.quest = splittedParameters[0];
                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }

            else if (Method == "QuestEnd")
            {
                if (splittedParameters.Length != 1)
                {
                    Debug.Log("Incorrect Number of parameters for QuestEnd: Expecting 1, Aborting!");
                    yield break;
                }

                var Event = new QuestEnd();
                Event.quest = splittedParameters[0];
                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }
            else if (Method == "QuestUpdate")
            {
                if (splittedParameters.Length != 3)
                {
                    Debug.Log("Incorrect Number of parameters for QuestUpdate: Expecting 3, Aborting!");
                    yield break;
                }

                var Event = new QuestUpdate();
                Event.quest = splittedParameters[0];
                Event.property = splittedParameters[1];
                Event.value = splittedParameters[2];


                yield return CutsceneController.ii.StartCoroutine(Event.IExecute());
            }
            else if (Method == "GetQuestStatus")
            {
                if (splittedParameters.Length != 1)
                {
                    Debug.Log("Incorrect Number of parameters for GetQuestStatus: Expecting 1, Aborting!");
                    yield break;
                }

                if (QuestManager.ii.GetQuest(splittedParameters[0]) != null)
                {
                    string returnedQuestStatus = QuestManager.ii.GetQuest(splittedParameters[0]).State;
                }
            }
           
        }

        #endregion 
        #region WalkTo Event
        /// <summary>
        /// Takes an actor key, an object key and an optional x offset. The offset is 0 when it is
        /// left out or does not parse. The event is built and given callerAction before the count
        /// check, and both keys are read through the dictionary indexers rather than TryGetValue.
        /// </summary>
        public IEnumerator WalkTo(string Method, string[] splittedParameters)
        {

            MoveToObject Event = new MoveToObject();
            Event.callerAction = callerAction;

            if (splittedParameters.Length != 2 && splittedParameters.Length != 3)
            {
                Debug.Log("Incorrect Number of parameters for Zoom: Expecting  2, Aborting!");
                yield break;
            }

            

           
            Actor actor = VELRALIX_Defaults.ii.DialoggerActors[splittedParameters[0]];
            BaseObject obj = VELRALIX_Defaults.ii.interactiveObjects[splittedParameters[1]];


            float xoffset=0;
            

            if(splittedParameters.Length>2)
            {
                var hasxoffset = float.TryParse(splittedParameters[2], out xoffset);
            }
            

            Event.actor = actor;
            Event.Object = obj;
            Event.xoffset =xoffset;
            Debug.Log(Event.actor);
            Debug.Log(Event.Object);

            yield return CutsceneController.ii.StartCoroutine(Event.IExecute());

        }
        #endregion
    }


}
