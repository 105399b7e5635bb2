using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using Xunit;

public class ScriptTests
{
    public ScriptTests() { Directory.SetCurrentDirectory(AppContext.BaseDirectory); }

    // The scene with the names a designer types in the inspector (their OnChanged registers them) and a lamp examined where it stands.
    internal static ExampleScene Scene()
    {
        ExampleScene s = ExampleScene.Build();
        s.player.UpdateDefaults("Salesman");
        s.lamp.UniqueName = "Lamp"; s.lamp.UpdateDefaults("Lamp");
        s.lamp.GetComponent<Examinable>().MoveActorBeforeAction = false;
        s.defaults.Colors.Add("red", Color.red);
        EngineHost.Step();
        return s;
    }

    internal static NPC Customer(string name, Vector3 at)
    {
        NPC a = ExampleScene.New(name, at).AddComponent<NPC>();
        a.actorName = name; a.mainCamSpeechTextUI = ExampleScene.NewText(name + "Speech");
        a.flashingCursor = "_"; a.blankCursor = "\u00A0"; a.FACINGRIGHT = true; a.WalkSpeed = 0.5f; a.animateText = true; a.animatedTextSpeed = 3;
        a.bodySpriteRenderer = a.gameObject.AddComponent<SpriteRenderer>();
        a.UpdateDefaults(name);
        return a;
    }

    internal static bool Seen;

    // Steps until done, clicking each line away; returns "Speaker: line" for every line said. Seen tells if cond held on some frame.
    internal static List<string> Play(Func<bool> done, Func<bool> cond = null)
    {
        List<string> said = new List<string>();
        Dictionary<Actor, string> talking = new Dictionary<Actor, string>();
        int frame = 0; Seen = false;
        Assert.True(EngineHost.RunUntil(() =>
        {
            Seen |= cond != null && cond();
            foreach (Actor a in VELRALIX_Defaults.ii.DialoggerActors.Values)
            {
                string t = a.speechTextUI.text.Replace(a.flashingCursor, "").Replace(a.blankCursor, "").Trim();
                if (a.TALKING && t != "") talking[a] = t;
                else if (talking.Remove(a, out string line)) said.Add(a.actorName + ": " + line);
            }
            if (VELRALIX_GameState.ii.SOMEONETALKING && ++frame % 20 == 0) EngineHost.Click();
            return done();
        }, 6000));
        return said;
    }

    internal static List<string> Run(string script, Func<bool> cond = null)
    {
        QuickScript q = new QuickScript { cutsceneScript = script };
        q.Begin();
        return Play(() => q.isDone, cond);
    }

    internal static List<string> Examine(ExampleScene s, Func<bool> cond, params GameEvent[] before)
    {
        s.lamp.GetComponent<Examinable>().beforeActionEvents = before.ToList();
        s.ClickAt(s.lamp.transform.position);
        s.ClickAction(ActorActions.Examine);
        return Play(() => !s.state.PERFORMING_ACTION && !CutsceneCamera.ii.cam.enabled, cond);
    }

    [Fact]
    public void AQuickScriptInAnActionSaysItsLinesWithTheNamedSpeakers()
    {
        ExampleScene s = Scene();
        NPC linda = Customer("Linda", new Vector3(2, -3, 0));
        List<string> said = Examine(s, () => linda.speechTextUI.color == Color.red, new QuickScript { cutsceneScript = "// not said\nHello.\n::Linda(red)::Hi there!\nNice lamp.\n::Salesman::Thanks." });
        Assert.Equal(new[] { "Salesman: Hello.", "Linda: Hi there!", "Linda: Nice lamp.", "Salesman: Thanks.", "Salesman: A lava lamp. Groovy." }, said);
        Assert.True(Seen);
        Assert.Empty(EngineHost.Exceptions);
    }

    static bool Near(Vector3 a, Vector3 b) => Vector2.Distance(a, b) < 0.05f;

    [Fact]
    public void CameraCommandsMoveFadeZoomAndShakeTheCutsceneCamera()
    {
        ExampleScene s = Scene();
        Camera cam = CutsceneCamera.ii.cam;
        Image fade = VELRALIX_CameraEffects.ii.fadeImage;
        Vector3 lamp = s.lamp.transform.position;
        bool close = false;
        Run("<FadeOut(20)><Wait(0.5)><FadeIn(20)>", () => fade.enabled && fade.color.a > 0.99f);
        Assert.True(Seen);
        Assert.False(fade.enabled);
        Run("<CloseOn(Lamp,0.5)><Wait(0.5)>", () => Near(cam.transform.position, lamp) && cam.orthographicSize == 1.5f);
        Assert.True(Seen);
        Run("<PanTo(Lamp,5)><Wait(0.5)>", () => Near(cam.transform.position, lamp));
        Assert.True(Seen);
        Run("<PanCloseOn(Lamp,5,1)><Wait(0.5)>", () => Near(cam.transform.position, lamp) && Mathf.Abs(cam.orthographicSize - 2) < 0.05f);
        Assert.True(Seen);
        Run("<CloseOn(Lamp,0)><Default()><Wait(0.5)>", () => (close |= cam.orthographicSize == 1) && cam.orthographicSize == 5 && Near(cam.transform.position, s.mainCamera.transform.position));
        Assert.True(Seen);
        Run("<Zoom_w(10,0.05)><Wait(0.5)>", () => Mathf.Abs(cam.orthographicSize - 4.5f) < 0.01f);
        Assert.True(Seen);
        Run("<Zoom(10)><Wait(0.5)>", () => cam.orthographicSize < 4.6f);
        Assert.True(Seen);
        Run("<ScreenShake(0.5,1,1)><Wait(0.5)>", () => !Near(cam.transform.position, s.mainCamera.transform.position));
        Assert.True(Seen);
        Assert.Empty(EngineHost.Exceptions);
    }

    internal static T Thing<T>(string name, Vector3 at) where T : Component
    {
        GameObject go = ExampleScene.New(name, at);
        go.AddComponent<BoxCollider2D>();
        InteractiveObject io = go.AddComponent<InteractiveObject>();
        T t = go.AddComponent<T>();
        io.Reset(); io.UniqueName = name; io.UpdateDefaults(name);
        return t;
    }

    [Fact]
    public void RoomCommandsCutToTheNamedRoomWithAndWithoutAFade()
    {
        ExampleScene s = Scene();
        GameObject hallObject = ExampleScene.New("Hall", new Vector3(40, 0, 0));
        hallObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Hall", new Vector2(20, 10));
        Room hall = hallObject.AddComponent<Room>();
        hall.Reset();
        Run("<CutTo(Hall)>");
        Assert.Same(hall, s.roomManager.ActiveRoom);
        Assert.Equal(40, s.mainCamera.transform.position.x);
        Run("<CutToFading(Office,20)>", () => VELRALIX_CameraEffects.ii.fadeImage.color.a > 0.99f);
        Assert.True(Seen);
        Assert.Same(s.room, s.roomManager.ActiveRoom);
        Assert.Equal(0, s.mainCamera.transform.position.x);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ActorCommandsSpeakWalkTurnMoveAnimateUnlockAndAct()
    {
        ExampleScene s = Scene();
        NPC linda = Customer("Linda", new Vector3(2, -3, 0));
        Openable door = Thing<Openable>("Door", new Vector3(-9, -3, 0));
        door.State = OpenableStates.Locked;
        door.gameObject.AddComponent<Lockable>();
        door.gameObject.AddComponent<Examinable>().examineText = new[] { "A sturdy door." };
        door.GetComponent<Examinable>().MoveActorBeforeAction = false;
        Animator anim = s.lamp.gameObject.AddComponent<Animator>();
        anim.Transitions["Glow"] = "Glowing"; anim.Transitions["Dim"] = "Off";
        string script = "<Say(Linda,Hello,red)>\n<WalkTo(Linda,Lamp,-2)>\n<LookAt(Door,Linda)>\n<Animate(Lamp,Glow)>\n<Animate_w(Lamp,Dim,Off)>\n<Unlock(Door)>\n"
            + "<MoveTo(Lamp,20,0.5,0.5)>\n<MoveFromTo(Lamp,20,0,0,0.25,0.5)>\n<ExecuteAction(Door,Examine)>";
        bool red = false, glowed = false, centred = false;
        List<string> said = Examine(s, () =>
        {
            red |= linda.speechTextUI.color == Color.red; glowed |= anim.CurrentState == "Glowing";
            centred |= Near(s.lamp.transform.position, Vector3.zero);
            return false;
        }, new QuickScript { cutsceneScript = script });
        Assert.Equal(new[] { "Linda: Hello", "Salesman: A sturdy door.", "Salesman: A lava lamp. Groovy." }, said);
        Assert.True(red && glowed && centred);
        Assert.True(Vector2.Distance(linda.transform.position, new Vector2(4, -3)) < 0.3f);
        Assert.False(linda.FACINGRIGHT);
        Assert.Equal("Off", anim.CurrentState);
        Assert.Equal(OpenableStates.Closed, door.State);
        Assert.True(Near(s.lamp.transform.position, new Vector2(-5, 0)));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void QuestCommandsAndTagsStartUpdateEndAndCreateQuests()
    {
        ExampleScene s = Scene();
        ExampleScene.New("Quests").AddComponent<QuestManager>();
        EngineHost.Step();
        Quest sale = QuestManager.ii.GetQuest("FirstSale");
        List<string> said = Run("<QuestStart(FirstSale)>\n<QuestUpdate(FirstSale,pitches,3)>\n<GetQuestStatus(FirstSale)>\n<Promo.active = yes>Promo on.\n<QuestEnd(FirstSale)>",
            () => sale.State == k.Started && sale.Properties["pitches"].ToString() == "3");
        Assert.True(Seen);
        Assert.Equal(k.Completed, sale.State);
        Assert.NotNull(QuestManager.ii.GetQuest("Promo"));
        Assert.Equal(new[] { "Salesman: Promo on." }, said);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AWrongParameterCountOrAnUnknownActorDropsTheLine()
    {
        ExampleScene s = Scene();
        List<string> said = Run("<FadeOut(1,2)>Dropped.\nNext.\n::Nobody::Hi.\n<Say(Nobody,Hi)>Dropped.\n<Say(Salesman)>Dropped.\nLast.");
        Assert.Equal(new[] { "Salesman: Next.", "Salesman: Last." }, said);
        Assert.Equal(2, EngineHost.Log.Count(l => l.Contains("Incorrect Number of parameters")));
        Assert.Equal(2, EngineHost.Log.Count(l => l.Contains("No actor Nobody")));
        Assert.Empty(EngineHost.Exceptions);
    }
}
