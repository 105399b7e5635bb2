/*
 * Builds small example scenes and checks cutscenes, their step components and the game events of
 * actions. A run goes on until a stop condition holds, while a check lambda samples state along
 * the way, and the asserts then check order, timing, positions and spoken lines. Step adds one
 * step component to a holder object and sets it up, so several steps share one GameObject. Press
 * calls an inspector button method by reflection, private ones included. Most tests start from
 * ScriptTests.Scene and use its player, lamp and room; the second test resets the engine and
 * builds only what the Cutscene buttons need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VELRALIX;
using VELRALIX.Cutscenes;
using Xunit;
using Say = VELRALIX.Cutscenes.Actions.Say;

public class CutsceneTests
{
    /// <summary>
    /// Each call adds a new component of type T, so repeated calls on one holder give separate
    /// steps, and the setter runs before the step is placed in any list.
    /// </summary>
    static T Step<T>(GameObject holder, Action<T> set) where T : CutsceneAction
    {
        T a = holder.AddComponent<T>();
        set(a);
        return a;
    }

    [Fact]
    public void TalkingToAnActorPlaysItsCutsceneStepsOnce()
    {
        ExampleScene s = ScriptTests.Scene();
        NPC linda = ScriptTests.Customer("Linda", true);
        // The cutscene object sits at the origin as a child of Linda, and it is set to start on
        // Talk and only once.
        Cutscene cutscene = ExampleScene.New("Cutscene", Vector3.zero, linda.transform).AddComponent<Cutscene>();
        cutscene.triggerModule = TriggerModulesList.Talk;
        cutscene.runOnce = true;
        GameObject steps = cutscene.gameObject;
        Animator anim = s.lamp.gameObject.AddComponent<Animator>();
        anim.ClipLengths["Wave"] = 0.5f;
        // No clip on the audio step: it plays the default one to its end.
        s.defaults.audioDefaults = new VELRALIX_Defaults.AudioDefaultsDict { { "Default", AudioClip.Create("Chime", 1) } };
        // The audio step is kept in a variable so its start and end times and its clip can be read
        // later, and its AudioSource sits on the same holder as the other steps.
        CutsceneAction_AudioPlay audio = Step<CutsceneAction_AudioPlay>(steps, a => a.audioSource = steps.AddComponent<AudioSource>());
        // Top-level steps run in this order: walk, three steps at once, pan to the lamp, audio,
        // then the Wave animation on the lamp's Animator.
        cutscene.actions = new List<CutsceneAction>
        {
            Step<CutsceneAction_MoveTo>(steps, a => { a.actor = s.player; a.Destination = new Vector2(-2, -3); }),
            Step<CutsceneAction_CombinedCutscene>(steps, c => c.combinedActions = new List<CutsceneAction>
            {
                Step<CutsceneAction_DebugLog>(steps, a => { a.debugText = "Short step"; a.waitTime = 0.2f; }),
                Step<CutsceneAction_DebugLog>(steps, a => a.waitTime = 3),
                Step<CutsceneAction_CameraShake>(steps, a => { a.shakeTime = 0.05f; a.shakeAmount = 1; }),
            }),
            Step<CutsceneAction_CameraMoveTo>(steps, a => { a.To = s.lamp.transform; a.Speed = 2; }),
            audio,
            Step<CutsceneAction_Animate>(steps, a => a.animations = new List<CutsceneAnimation> { new CutsceneAnimation { animator = anim, stateName = "Wave" } }),
        };
        EngineHost.Step();
        // Slots hold the first Time.time at which the combined step started, it ended, the audio
        // started and the audio ended; -1 means not yet seen.
        double[] at = { -1, -1, -1, -1 };
        bool shook = false, panned = false, waved = false;
        s.ClickAt(linda.transform.position);
        s.ClickAction(ActorActions.Talk);
        ScriptTests.Play(() => !s.state.CUTSCENE, () =>
        {
            bool[] now = { cutscene.actions[1].started, cutscene.actions[1].ended, audio.started, audio.ended };
            for (int i = 0; i < 4; i++) if (at[i] < 0 && now[i]) at[i] = Time.time;
            Vector2 cam = CutsceneCamera.ii.transform.position;
            // A shake only counts while the combined step has not ended; the camera is compared as
            // a Vector2, so the approximate == against zero is used.
            shook |= at[1] < 0 && cam != Vector2.zero;
            panned |= ScriptTests.Distance(cam, s.lamp.transform.position) < 0.1f;
            return waved |= anim.CurrentState == "Wave";
        });
        Assert.True(ScriptTests.Distance(s.player.transform.position, new Vector2(-2, -3)) < 0.3f);
        // The combined step must last about as long as its longest part, the 3 s DebugLog wait: 3
        // to 3.6 s, not the 0.2 s or 0.05 s of the others.
        Assert.InRange(at[1] - at[0], 3, 3.6);
        // With no clip set, the audio step must take 1 to 1.2 s, matching the 1 given when the
        // default Chime clip is created.
        Assert.InRange(at[3] - at[2], 1, 1.2);
        Assert.Equal("Chime", audio.audioSource.clip.name);
        Assert.True(shook && panned && waved && cutscene.HasRunOnce());
        Assert.Contains("Short step", EngineHost.Log);
        // A second talk must not start the cutscene again because runOnce is set; the log is
        // instead expected to hold the no-dialog message.
        s.ClickAt(linda.transform.position);
        s.ClickAction(ActorActions.Talk);
        Assert.False(s.state.CUTSCENE);
        Assert.Contains(EngineHost.Log, l => l.Contains("no dialog Component"));
    }

    // An inspector button, called as the inspector calls it.
    static void Press(object c, string button, params object[] args) =>
        c.GetType().GetMethod(button, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(c, args);

    [Fact]
    public void TheAddAndDeleteButtonsMakeAndRemoveStepComponents()
    {
        EngineHost.Reset();
        ExampleScene.New("Defaults").AddComponent<VELRALIX_Defaults>();
        Cutscene cutscene = ExampleScene.New("Cutscene").AddComponent<Cutscene>();
        // Two empty slots; AddAction and DeleteAction take the slot index as their second
        // argument.
        cutscene.actions = new List<CutsceneAction> { null, null };
        FieldInfo pick = typeof(Cutscene).GetField("actionToAdd", BindingFlags.Instance | BindingFlags.NonPublic);
        // With actionToAdd still at its default, pressing the button leaves the slot empty.
        Press(cutscene, "AddAction", null, 0);
        Assert.Null(cutscene.actions[0]);
        pick.SetValue(cutscene, List.CombinedCutscenes);
        Press(cutscene, "AddAction", null, 0);
        // The first added step gets a new holder object, which becomes a child of the cutscene.
        GameObject holder = Assert.IsType<CutsceneAction_CombinedCutscene>(cutscene.actions[0]).gameObject;
        Assert.Same(cutscene.transform, holder.transform.parent);
        pick.SetValue(cutscene, List.DebugLog);
        // Adding into slot 0, which is already filled, keeps the combined step there, while slot 1
        // gets the DebugLog step on the same holder as the first step.
        Press(cutscene, "AddAction", null, 0);
        Press(cutscene, "AddAction", null, 1);
        Assert.IsType<CutsceneAction_CombinedCutscene>(cutscene.actions[0]);
        Assert.Same(holder, Assert.IsType<CutsceneAction_DebugLog>(cutscene.actions[1]).gameObject);
        // Each press flips the holder's hideFlags: the first press hides it and the second shows
        // it again.
        Press(cutscene, "ShowInHierarchy", List.None);
        Assert.Equal(HideFlags.HideInHierarchy, holder.hideFlags);
        Press(cutscene, "ShowInHierarchy", List.None);
        Assert.Equal(HideFlags.None, holder.hideFlags);
        // The combined step's own steps go to a holder of its own, which its "-" removes again.
        CutsceneAction_CombinedCutscene combined = (CutsceneAction_CombinedCutscene)cutscene.actions[0];
        combined.combinedActions = new List<CutsceneAction> { null };
        typeof(CutsceneAction_CombinedCutscene).GetField("ActionToAdd", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(combined, List.DebugLog);
        Press(combined, "AddAction", null, 0);
        // The new step's object has the cutscene's holder as its parent, so the combined step's
        // own holder sits inside it.
        Assert.Same(holder.transform, combined.combinedActions[0].transform.parent);
        // A holder is not known after the scripts reload; the "-" buttons still find and remove it.
        void Forget(object o) => o.GetType().GetField("CutscenesActionsHolder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, null);
        Forget(combined);
        Press(combined, "DeleteAction", combined.combinedActions[0], 0);
        // Two transforms remain, the cutscene and its holder, so deleting the combined step's only
        // step removed that step's holder.
        Assert.Equal(2, cutscene.GetComponentsInChildren<Transform>().Length);
        Forget(cutscene);
        Press(cutscene, "DeleteAction", cutscene.actions[1], 1);
        Press(cutscene, "DeleteAction", cutscene.actions[0], 0);
        // Deleting a filled slot empties it but keeps it, and once both steps are gone the holder
        // is removed as well, leaving only the cutscene's own transform.
        Assert.Equal(new CutsceneAction[] { null, null }, cutscene.actions);
        Assert.Single(cutscene.GetComponentsInChildren<Transform>());
        // Deleting a slot that is already empty removes the slot itself, so two slots become one.
        Press(cutscene, "DeleteAction", null, 1);
        Assert.Single(cutscene.actions);
    }

    [Fact]
    public void CameraStepsMoveBetweenEnteredPointsAndShakeForTheirTimeInPlace()
    {
        ScriptTests.Scene();
        Transform cam = CutsceneCamera.ii.transform;
        GameObject steps = ExampleScene.New("Steps");
        CutsceneAction_CameraMoveTo move = Step<CutsceneAction_CameraMoveTo>(steps, a =>
        {
            a.targetType = CutsceneAction_CameraMoveTo.targetTypeEnum.Coordinates;
            // The move runs between entered points rather than from the camera's current place.
            a.FromV2 = new Vector2(1, 1); a.ToV2 = new Vector2(4, 2); // Speed left at 0
        });
        move.Begin();
        ScriptTests.Play(() => move.ended, () => ScriptTests.Distance(cam.position, new Vector2(1, 1)) < 0.2f);
        // Seen is read right after the run, so the camera is expected to have passed near the
        // start point (1, 1) on its way.
        Assert.True(ScriptTests.Seen);
        // Assert.Equal uses the exact Equals rather than the approximate ==, so the move must
        // finish exactly on (4, 2), even with a speed of zero.
        Assert.Equal(new Vector2(4, 2), (Vector2)cam.position);
        // A camera on a moved rig shakes for shakeTime seconds and goes back to its own place on the rig.
        Transform rig = ExampleScene.New("Rig", new Vector3(5, 1, 0)).transform;
        // A camera placed at (5, 1, -10) under the rig at (5, 1, 0) sits at local (0, 0, -10),
        // which is the place checked after the shake.
        Camera shaken = ExampleScene.New("Shaken", new Vector3(5, 1, -10), rig).AddComponent<Camera>();
        CutsceneAction_CameraShake shake = Step<CutsceneAction_CameraShake>(steps, a => { a.CameraToShake = shaken; a.shakeTime = 1; });
        float start = Time.time;
        shake.Begin();
        ScriptTests.Play(() => shake.ended);
        // The shake must take 1 to 1.1 s, matching shakeTime = 1.
        Assert.InRange(Time.time - start, 1, 1.1);
        Assert.Equal(new Vector3(0, 0, -10), shaken.transform.localPosition);
    }

    [Fact]
    public void ObjectAndQuestEventsRunFromAnActionsListsBeforeAndAfterIt()
    {
        ExampleScene s = ScriptTests.Scene();
        Quest sale = ScriptTests.Quests();
        GameObject box = ExampleScene.New("Box"), target = ExampleScene.New("Target", new Vector3(3, 2, 0));
        SpriteRenderer lamp = s.lamp.GetComponent<SpriteRenderer>();
        // The lamp's renderer starts hidden so the visibility event can be seen to turn it on.
        lamp.enabled = false;
        Animator anim = s.lamp.gameObject.AddComponent<Animator>();
        // The Animator moves to "Glowing" when it receives the "Glow" trigger, which is the ending
        // state the Animate event waits for.
        anim.Transitions["Glow"] = "Glowing";
        // The lamp's after-action event adds "Done." after the examine line.
        s.lamp.GetComponent<Examinable>().afterActionEvents = new List<GameEvent> { new PlayerSay { message = "Done." } };
        // A group shaking a camera whose parent is off the origin, run twice: each run waits for a whole shake.
        Camera shaken = ExampleScene.New("ShakeCam", new Vector3(1, 1, -10), ExampleScene.New("Rig", new Vector3(5, 0, 0)).transform).AddComponent<Camera>();
        SimultaneousEvents shake = new SimultaneousEvents { simultaneousEvents = new List<GameEvent> { new ScreenShake { CameraToShake = shaken, shakeTime = 0.3f, waitEnd = true },
            new QuestUpdate { quest = "FirstSale", property = "seen", value = "yes" }, new QuickScript { runOnce = true, cutsceneScript = "" } } };
        float hidden = -1, shown = -1;
        // flat turns true if the shaken camera's z ever leaves -10, so the assert on !flat checks
        // that shaking never changes depth.
        bool flat = false;
        List<string> said = ScriptTests.Examine(s, () =>
        {
            flat |= shaken.transform.position.z != -10;
            if (hidden < 0 && !box.activeSelf) hidden = Time.time;
            if (shown < 0 && lamp.enabled) shown = Time.time;
            // The check asks that the Zoom event bring the cutscene camera's size below 4.5 at
            // some point; after the run it must be back at 5.
            return CutsceneCamera.ii.cam.orthographicSize < 4.5f;
        },
            new Zoom { speed = 0.1f, time = 0.1f, waitEnd = true },
            new GameObjectVisibility { gameObject = box, enable = false }, shake, shake,
            new SpriteRendererVisibility { spriteRenderer = lamp, enable = true },
            new MoveGameObjectTo { gameObject = box, endPosition = target.transform, movementSpeed = 5 },
            new ActorVisibility { hideBody = true, zoom = 2 },
            new Animate { animator = anim, trigger = "Glow", waitEnd = true, endingState = "Glowing" },
            new QuestStart { quest = "FirstSale" },
            new QuestUpdate { quest = "FirstSale", property = "pitches", value = "3" },
            new QuestEnd { quest = "FirstSale" },
            new FadeOut { fadeTime = 25 }, new FadeIn { fadeTime = 25 }, new CloseOn { baseObject = s.lamp },
            new SimultaneousEvents { simultaneousEvents = new List<GameEvent> { new Wait { time = 0.2f } } },
            // These warn and stop, and the action still goes on.
            new Unlock(), new Unlock { baseObject = s.lamp }, new SetActiveRoomFading(), new Animate(), new PanTo());
        // Only the examine line and the after-action line are spoken; none of the events in the
        // list say anything.
        Assert.Equal(new[] { "Salesman: A lava lamp. Groovy.", "Salesman: Done." }, said);
        Assert.Contains("Warning: Object is not Lockable!", EngineHost.Log);
        Assert.True(ScriptTests.Seen);
        Assert.False(s.state.CUTSCENE);
        Assert.Equal(5, CutsceneCamera.ii.cam.orthographicSize);
        Assert.True(!box.activeSelf && lamp.enabled && !s.player.bodySpriteRenderer.enabled);
        Assert.Equal(new Vector3(3, 2, 0), box.transform.position);
        // ActorVisibility with zoom = 2 gives the player an x scale of 2 in size; the sign is left
        // out by taking the absolute value.
        Assert.Equal(2, Mathf.Abs(s.player.transform.localScale.x));
        Assert.Equal("Glowing", anim.CurrentState);
        Assert.Equal(k.Completed, sale.State);
        Assert.Equal("3", sale.Properties["pitches"].ToString());
        // At least 1 s must pass between hiding the box and showing the lamp, with the two shake
        // groups in between, and the shaken camera must end back at world (1, 1, -10).
        Assert.True(shown - hidden > 1 && !flat && shaken.transform.position == new Vector3(1, 1, -10));
        // The action waits for a shake that goes on after it returns, on each run of the action.
        ScreenShake quake = new ScreenShake { CameraToShake = shaken, shakeTime = 2 };
        ScriptTests.Examine(s, null, quake);
        float again = Time.time;
        ScriptTests.Examine(s, null, quake);
        // The second run alone must last over 2 s, so the wait for the shake holds on each run and
        // not only on the first.
        Assert.True(Time.time - again > 2);
    }

    [Fact]
    public void SpeechAndFlowEventsRunFromACinematicRoomAndAPitchFromAnAction()
    {
        ExampleScene s = ScriptTests.Scene();
        NPC linda = ScriptTests.Customer();
        CinematicRoom cinema = ScriptTests.Thing<CinematicRoom>("Screen", 0, 3);
        // cinema.Execute() then runs the onLoadEvents list directly.
        cinema.MoveActorBeforeAction = false;
        Transform spot = ExampleScene.New("Spot", new Vector3(5, -3, 0)).transform;
        cinema.onLoadEvents = new List<GameEvent>
        {
            new SimultaneousEvents { simultaneousEvents = new List<GameEvent> { new Wait { time = 1 }, new ActorSay { actor = linda, message = "Hi." } } },
            new MoveToTransform { actor = linda, _transform = spot }, new LookAt { actor = linda, obj = ScriptTests.Thing<InteractiveObject>("Door", -9) }, new Empty(),
            new CutScene { Actions = new List<CutSceneAction> { new Say { actor = linda, speech = "Buy it." }, new Say { speech = "Sure." } } },
            new CutSceneScript(),
        };
        EngineHost.Step();
        cinema.Execute();
        // The run stops when the sixth event, the CutSceneScript, is done.
        List<string> said = ScriptTests.Play(() => cinema.onLoadEvents[5].isDone);
        // The CutSceneScript runs with no current customer yet, so it gives the last line; the
        // customer is set further down before the same kind of event runs again.
        Assert.Equal(new[] { "Linda: Hi.", "Linda: Buy it.", "Salesman: Sure.", "Salesman: I can't do much without a customer." }, said);
        // The door at x = -9 lies left of the spot at x = 5, so looking at it leaves Linda facing
        // left.
        Assert.True(ScriptTests.Distance(linda.transform.position, spot.position) < 0.3f && !linda.FACINGRIGHT);

        VELRALIX_Dialogue dialogue = linda.gameObject.AddComponent<VELRALIX_Dialogue>();
        // The text's name pairs the customer's name with the examined object's name, Linda and
        // Boombox.
        TextAsset text = new TextAsset(System.IO.File.ReadAllText("Assets/Resources/Dialogues/Linda.Boombox.json")) { name = "Linda.Boombox" };
        ExampleScene.New("DialogueTexts").AddComponent<DialogueTexts>().txt = new[] { text };
        s.state.CurrentCustormer = linda;
        Examinable boombox = ScriptTests.Thing<Examinable>("Boombox", 6, -2);
        boombox.MoveActorBeforeAction = false;
        boombox.beforeActionEvents = new List<GameEvent> { new CutSceneScript() };
        EngineHost.Step();
        boombox.Execute();
        // With a customer set, exactly one line is spoken, and Linda's dialogue gets that text and
        // can be talked to.
        Assert.Single(ScriptTests.Play(() => boombox.beforeActionEvents[0].isDone));
        Assert.Same(text, dialogue.DialogueText);
        Assert.True(linda.canBeTalked);
        // With the boombox at (6, -2), the player ends 1 to its left and Linda 2 to its right.
        Assert.True(ScriptTests.Distance(s.player.transform.position, new Vector2(5, -2)) < 0.3f);
        Assert.True(ScriptTests.Distance(linda.transform.position, new Vector2(8, -2)) < 0.3f);
    }

    [Fact]
    public void CameraAndRoomEventsRunFromAnActionsList()
    {
        ExampleScene s = ScriptTests.Scene();
        Room hall = ScriptTests.Hall();
        InteractiveObject vase = ScriptTests.Thing<InteractiveObject>("Vase", -5, -1);
        Exit door = ScriptTests.Thing<Exit>("OfficeDoor", -8), hallDoor = ScriptTests.Thing<Exit>("HallDoor", 32);
        // The office door leads to the hall's door, and its action starts at once without moving
        // the actor first.
        door.room = s.room; hallDoor.room = hall; door.targetExit = hallDoor; door.MoveActorBeforeAction = false;
        // Every entry into the hall speaks "The hall.", so the spoken lines count the entries.
        hall.OnLoadEvents = new List<GameEvent> { new PlayerSay { message = "The hall." } };
        Transform cam = CutsceneCamera.ii.transform;
        bool closed = false, moved = false;
        // The pan and the second move keep their default speed of zero; the zoom-out brings back the main camera's size.
        List<string> said = ScriptTests.Examine(s, () =>
        {
            closed |= ScriptTests.Distance(cam.position, vase.transform.position) < 0.05f && CutsceneCamera.ii.cam.orthographicSize == 1;
            // moved only turns true after closed, so the check needs the zoom-in on the vase first
            // and then the camera on the lamp's SweetSpot at size 5.
            return moved |= closed && ScriptTests.Distance(cam.position, s.lamp.SweetSpot) < 0.05f && CutsceneCamera.ii.cam.orthographicSize == 5;
        }, new CloseOn_w { Object = vase, zoomType = CloseOn_w.ZoomType.ZoomIn, waitTime = 0.2f }, new PanCloseOn { baseObject = vase },
            new CloseOn_w { Object = vase, zoomType = CloseOn_w.ZoomType.ZoomOut }, new CameraMove { to = s.lamp, Speed = 5 }, new CameraMove { to = s.lamp },
            new CutTo { room = hall }, new CutToFading { room = s.room }, new SetActiveRoom { room = hall }, new SetActiveRoomFading { room = s.room }, new UseExit { targetExit = door });
        // The run goes on after the action until the player has used the exit into the hall and no
        // action is still performing.
        said.AddRange(ScriptTests.Play(() => s.player.CurrentRoom == hall && !s.state.PERFORMING_ACTION));
        Assert.True(moved);
        // Substring(10) strips the 10 characters of "Salesman: ". Two hall lines, one from CutTo
        // and one from SetActiveRoom, come before the lamp's line, and the last comes from using
        // the exit.
        Assert.Equal(new[] { "The hall.", "The hall.", "A lava lamp. Groovy.", "The hall." }, said.Select(l => l.Substring(10)));
    }
}
