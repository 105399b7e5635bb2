using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VELRALIX;
using VELRALIX.Cutscenes;
using Xunit;

public class CutsceneTests
{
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
        NPC linda = ScriptTests.Customer("Linda", new Vector3(2, -3, 0));
        linda.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        linda.canBeTalked = true;
        linda.gameObject.AddComponent<InteractiveObject>().Reset();
        Cutscene cutscene = ExampleScene.New("Cutscene", Vector3.zero, linda.transform).AddComponent<Cutscene>();
        cutscene.triggerModule = TriggerModulesList.Talk;
        cutscene.runOnce = true;
        GameObject steps = ExampleScene.New("Steps", Vector3.zero, cutscene.transform);
        Animator anim = s.lamp.gameObject.AddComponent<Animator>();
        anim.ClipLengths["Wave"] = 0.5f;
        CutsceneAction_AudioPlay audio = Step<CutsceneAction_AudioPlay>(steps, a => a.audioClip = AudioClip.Create("Hello", 1));
        audio.audioSource = steps.AddComponent<AudioSource>();
        cutscene.actions = new List<CutsceneAction>
        {
            Step<CutsceneAction_MoveTo>(steps, a => { a.actor = s.player; a.Destination = new Vector2(-2, -3); }),
            Step<CutsceneAction_CombinedCutscene>(steps, c => c.combinedActions = new List<CutsceneAction>
            {
                Step<CutsceneAction_DebugLog>(steps, a => { a.debugText = "Short step"; a.waitTime = 0.2f; }),
                Step<CutsceneAction_DebugLog>(steps, a => { a.debugText = "Long step"; a.waitTime = 3; }),
                Step<CutsceneAction_CameraShake>(steps, a => { a.shakeTime = 0.05f; a.shakeAmount = 1; }),
            }),
            Step<CutsceneAction_CameraMoveTo>(steps, a => { a.To = s.lamp.transform; a.Speed = 2; }),
            audio,
            Step<CutsceneAction_Animate>(steps, a => a.animations = new List<CutsceneAnimation> { new CutsceneAnimation { animator = anim, stateName = "Wave" } }),
        };
        EngineHost.Step();
        double combinedStarted = -1, combinedEnded = -1, audioStarted = -1, audioEnded = -1;
        bool shook = false, panned = false, waved = false;
        s.ClickAt(linda.transform.position);
        s.ClickAction(ActorActions.Talk);
        ScriptTests.Play(() => !s.state.CUTSCENE, () =>
        {
            if (combinedStarted < 0 && cutscene.actions[1].started) combinedStarted = Time.time;
            if (combinedEnded < 0 && cutscene.actions[1].ended) combinedEnded = Time.time;
            if (audioStarted < 0 && audio.started) audioStarted = Time.time;
            if (audioEnded < 0 && audio.ended) audioEnded = Time.time;
            Vector2 cam = CutsceneCamera.ii.transform.position;
            shook |= combinedEnded < 0 && cam != Vector2.zero;
            panned |= Vector2.Distance(cam, s.lamp.transform.position) < 0.1f;
            waved |= anim.CurrentState == "Wave";
            return false;
        });
        Assert.True(Vector2.Distance(s.player.transform.position, new Vector2(-2, -3)) < 0.3f);
        Assert.InRange(combinedEnded - combinedStarted, 3, 3.6);
        Assert.InRange(audioEnded - audioStarted, 1, 1.2);
        Assert.True(shook && panned && waved);
        Assert.Contains("Short step", EngineHost.Log);
        Assert.True(cutscene.HasRunOnce());
        s.ClickAt(linda.transform.position);
        s.ClickAction(ActorActions.Talk);
        Assert.False(s.state.CUTSCENE);
        Assert.Contains(EngineHost.Log, l => l.Contains("no dialog Component"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // The inspector's buttons, pressed as the inspector calls them: on the cutscene and on a combined step.
    static void Press(object target, string button, params object[] args) =>
        target.GetType().GetMethod(button, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    [Fact]
    public void TheAddAndDeleteButtonsMakeAndRemoveStepComponents()
    {
        ExampleScene s = ExampleScene.Build();
        Cutscene cutscene = ExampleScene.New("Cutscene").AddComponent<Cutscene>();
        cutscene.actions = new List<CutsceneAction> { null, null };
        Press(cutscene, "AddAction", null, 0);
        Assert.Null(cutscene.actions[0]);
        typeof(Cutscene).GetField("actionToAdd", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cutscene, List.CombinedCutscenes);
        Press(cutscene, "AddAction", null, 0);
        var combined = Assert.IsType<CutsceneAction_CombinedCutscene>(cutscene.actions[0]);
        GameObject holder = combined.gameObject;
        Assert.Same(cutscene.transform, holder.transform.parent);
        typeof(Cutscene).GetField("actionToAdd", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cutscene, List.DebugLog);
        Press(cutscene, "AddAction", null, 0);
        Assert.Same(combined, cutscene.actions[0]);
        Press(cutscene, "AddAction", null, 1);
        Assert.Same(holder, Assert.IsType<CutsceneAction_DebugLog>(cutscene.actions[1]).gameObject);
        Press(cutscene, "ShowInHierarchy", List.None);
        Assert.Equal(HideFlags.HideInHierarchy, holder.hideFlags);
        Press(cutscene, "ShowInHierarchy", List.None);
        Assert.Equal(HideFlags.None, holder.hideFlags);
        Press(cutscene, "DeleteAction", cutscene.actions[1], 1);
        Press(cutscene, "DeleteAction", cutscene.actions[0], 0);
        Assert.Equal(new CutsceneAction[] { null, null }, cutscene.actions);
        Assert.Null(cutscene.GetComponentInChildren<CutsceneAction>());
        Assert.Single(cutscene.transform.GetComponentsInChildren<Transform>());
        Press(cutscene, "DeleteAction", null, 1);
        Assert.Single(cutscene.actions);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ObjectAndQuestEventsRunFromAnActionsListsBeforeAndAfterIt()
    {
        ExampleScene s = ScriptTests.Scene();
        ExampleScene.New("Quests").AddComponent<QuestManager>();
        Openable door = ScriptTests.Thing<Openable>("Door", new Vector3(-9, -3, 0));
        door.State = OpenableStates.Locked;
        door.gameObject.AddComponent<Lockable>();
        GameObject box = ExampleScene.New("Box"), target = ExampleScene.New("Target", new Vector3(3, 2, 0));
        SpriteRenderer lampSprite = s.lamp.GetComponent<SpriteRenderer>();
        lampSprite.enabled = false;
        Animator anim = s.lamp.gameObject.AddComponent<Animator>();
        anim.Transitions["Glow"] = "Glowing";
        s.lamp.GetComponent<Examinable>().afterActionEvents = new List<GameEvent> { new PlayerSay { message = "Done." } };
        List<string> said = ScriptTests.Examine(s, null,
            new GameObjectVisibility { gameObject = box, enable = false },
            new SpriteRendererVisibility { spriteRenderer = lampSprite, enable = true },
            new MoveGameObjectTo { gameObject = box, endPosition = target.transform, movementSpeed = 5 },
            new ActorVisibility { hideBody = true, zoom = 2 },
            new Unlock { baseObject = door.GetComponent<InteractiveObject>() },
            new Animate { animator = anim, trigger = "Glow", waitEnd = true, endingState = "Glowing" },
            new QuestStart { quest = "FirstSale" },
            new QuestUpdate { quest = "FirstSale", property = "pitches", value = "3" },
            new QuestEnd { quest = "FirstSale" });
        Assert.Equal(new[] { "Salesman: A lava lamp. Groovy.", "Salesman: Done." }, said);
        Assert.False(box.activeSelf);
        Assert.True(lampSprite.enabled);
        Assert.Equal(new Vector3(3, 2, 0), box.transform.position);
        Assert.False(s.player.bodySpriteRenderer.enabled);
        Assert.Equal(2, Mathf.Abs(s.player.transform.localScale.x));
        Assert.Equal(OpenableStates.Closed, door.State);
        Assert.Equal("Glowing", anim.CurrentState);
        Quest sale = QuestManager.ii.GetQuest("FirstSale");
        Assert.Equal(k.Completed, sale.State);
        Assert.Equal("3", sale.Properties["pitches"].ToString());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SpeechAndFlowEventsRunFromACinematicRoom()
    {
        ExampleScene s = ScriptTests.Scene();
        NPC linda = ScriptTests.Customer("Linda", new Vector3(2, -3, 0));
        InteractiveObject door = ScriptTests.Thing<InteractiveObject>("Door", new Vector3(-9, -3, 0));
        CinematicRoom cinema = ScriptTests.Thing<CinematicRoom>("Screen", new Vector3(0, 3, 0));
        cinema.MoveActorBeforeAction = false;
        GameObject spot = ExampleScene.New("Spot", new Vector3(5, -3, 0));
        cinema.onLoadEvents = new List<GameEvent>
        {
            new SimultaneousEvents { simultaneousEvents = new List<GameEvent> { new Wait { time = 1 }, new ActorSay { actor = linda, message = "Hi." } } },
            new MoveToTransform { actor = linda, _transform = spot.transform },
            new LookAt { actor = linda, obj = door },
            new Empty(),
            new CutScene { Actions = new List<CutSceneAction> { new VELRALIX.Cutscenes.Actions.Say { actor = linda, speech = "Buy it." }, new VELRALIX.Cutscenes.Actions.Say { speech = "Sure." } } },
            new CutSceneScript(),
        };
        EngineHost.Step();
        cinema.Execute();
        List<string> said = ScriptTests.Play(() => cinema.onLoadEvents[5].isDone);
        Assert.Equal(new[] { "Linda: Hi.", "Linda: Buy it.", "Salesman: Sure.", "Salesman: I can't do much without a customer." }, said);
        Assert.True(Vector2.Distance(linda.transform.position, spot.transform.position) < 0.3f);
        Assert.False(linda.FACINGRIGHT);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void APitchWalksTheSalesmanAndTheCustomerToTheObjectAndLoadsHerDialogue()
    {
        ExampleScene s = ScriptTests.Scene();
        NPC linda = ScriptTests.Customer("Linda", new Vector3(2, -3, 0));
        VELRALIX_Dialogue dialogue = linda.gameObject.AddComponent<VELRALIX_Dialogue>();
        TextAsset text = new TextAsset(System.IO.File.ReadAllText(AppContext.BaseDirectory + "Assets/Resources/Dialogues/Linda.Boombox.json")) { name = "Linda.Boombox" };
        ExampleScene.New("Bug").AddComponent<bug>().txt = new[] { text };
        s.state.CurrentCustormer = linda;
        Examinable boombox = ScriptTests.Thing<Examinable>("Boombox", new Vector3(6, -2, 0));
        boombox.examineText = new[] { "A boombox." };
        boombox.MoveActorBeforeAction = false;
        boombox.beforeActionEvents = new List<GameEvent> { new CutSceneScript() };
        EngineHost.Step();
        boombox.Execute();
        List<string> said = ScriptTests.Play(() => boombox.beforeActionEvents[0].isDone);
        Assert.Single(said);
        Assert.Same(text, dialogue.DialogueText);
        Assert.True(linda.canBeTalked);
        Assert.True(Vector2.Distance(s.player.transform.position, new Vector2(5, -2)) < 0.3f);
        Assert.True(Vector2.Distance(linda.transform.position, new Vector2(8, -2)) < 0.3f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CameraAndRoomEventsRunFromRoomExitAndActionLists()
    {
        ExampleScene s = ScriptTests.Scene();
        GameObject hallObject = ExampleScene.New("Hall", new Vector3(40, 0, 0));
        hallObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Hall", new Vector2(20, 10));
        Room hall = hallObject.AddComponent<Room>();
        hall.Reset();
        InteractiveObject vase = ScriptTests.Thing<InteractiveObject>("Vase", new Vector3(36, -1, 0)), plant = ScriptTests.Thing<InteractiveObject>("Plant", new Vector3(44, -1, 0));
        vase.gameObject.AddComponent<SpriteRenderer>().sprite = plant.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Pot", new Vector2(1, 2));
        Exit officeDoor = ScriptTests.Thing<Exit>("OfficeDoor", new Vector3(-8, -3, 0)), hallDoor = ScriptTests.Thing<Exit>("HallDoor", new Vector3(32, -3, 0));
        officeDoor.room = s.room; hallDoor.room = hall; officeDoor.targetExit = hallDoor; officeDoor.MoveActorBeforeAction = false;
        PlayerSay entered = new PlayerSay { message = "Through the door." };
        hallDoor.onEntryEvents = new List<GameEvent> { entered };
        hall.OnLoadEvents = new List<GameEvent> { new PlayerSay { message = "The hall." } };
        hall.OnLoadEventsOnce = new List<GameEvent>
        {
            new FadeOut { fadeTime = 20 }, new FadeIn { fadeTime = 20 }, new CloseOn { baseObject = vase, margin = 0.5f },
            new CloseOn_w { Object = vase, zoomType = CloseOn_w.ZoomType.ZoomIn, waitTime = 0.2f }, new PanTo { baseObject = plant, speed = 5 },
            new CameraMove { to = vase, Speed = 5 }, new PanCloseOn { baseObject = plant, speed = 5, margin = 1 },
            new Zoom { speed = 0.2f, time = 0.05f, waitEnd = true }, new ScreenShake { shakeTime = 0.05f, shakeAmount = 1, waitEnd = true }, new DefaultCamera(),
        };
        bool faded = false, closeOn = false, closeOnW = false, panTo = false, moved = false, panClose = false, zoomed = false, shook = false, reset = false;
        Camera cam = CutsceneCamera.ii.cam;
        List<string> said = ScriptTests.Examine(s, () =>
        {
            float size = cam.orthographicSize;
            bool atVase = Vector2.Distance(cam.transform.position, vase.transform.position) < 0.05f, atPlant = Vector2.Distance(cam.transform.position, plant.transform.position) < 0.05f;
            faded |= VELRALIX_CameraEffects.ii.fadeImage.color.a > 0.99f;
            closeOn |= size == 1.5f;
            closeOnW |= closeOn && atVase && size == 1;
            panTo |= closeOnW && atPlant && size == 1;
            moved |= panTo && atVase;
            panClose |= moved && atPlant && Mathf.Abs(size - 2) < 0.05f;
            zoomed |= panClose && atPlant && size < 1.3f;
            shook |= zoomed && !atPlant && size < 1.3f;
            reset |= shook && size == 5;
            return false;
        }, new CutTo { room = hall }, new CutToFading { room = s.room }, new SetActiveRoom { room = hall }, new SetActiveRoomFading { room = s.room }, new UseExit { targetExit = officeDoor });
        ScriptTests.Play(() => entered.isDone);
        Assert.True(faded && closeOn && closeOnW && panTo && moved && panClose && zoomed && shook && reset);
        Assert.Equal(2, said.Count(l => l == "Salesman: The hall."));
        Assert.Same(hall, s.roomManager.ActiveRoom);
        Assert.Same(hall, s.player.CurrentRoom);
        Assert.Empty(hall.OnLoadEventsOnce);
        Assert.Empty(EngineHost.Exceptions);
    }
}
