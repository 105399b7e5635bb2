/*
 * Runs cutscene scripts through QuickScript and checks what each actor said, where the camera and
 * objects went, and what the log recorded. Scene, Customer, Thing, Hall and Quests build fixtures
 * that the other test classes also use. Play steps the engine, clicks speech away and collects
 * each finished line as "Speaker: line"; Run starts a script and passes its completion to Play,
 * while Sees and Examine wrap Run and a lamp examine. The static Seen flag is shared between Play
 * and its callers and is reset at the start of each Play.
 */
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
    /// <summary>
    /// xUnit constructs the class anew for each test, so the current directory is set to the build
    /// output folder before every test.
    /// </summary>
    public ScriptTests() { Directory.SetCurrentDirectory(AppContext.BaseDirectory); }

    // The names a designer types in the inspector (OnChanged registers them), and the lamp examined where it stands.
    internal static ExampleScene Scene()
    {
        ExampleScene s = ExampleScene.Build();
        s.player.UpdateDefaults("Salesman");
        s.lamp.UniqueName = "Lamp"; s.lamp.UpdateDefaults("Lamp");
        // The lamp is examined without a walk, so the examine action starts at once.
        s.lamp.GetComponent<Examinable>().MoveActorBeforeAction = false;
        s.defaults.Colors.Add("red", Color.red);
        EngineHost.Step();
        return s;
    }

    // A customer who speaks and walks; one who talks also gets a hotspot with the Talk action.
    internal static NPC Customer(string name = "Linda", bool talks = false)
    {
        NPC a = ExampleScene.New(name, new Vector3(2, -3, 0)).AddComponent<NPC>();
        a.actorName = name; a.mainCamSpeechTextUI = ExampleScene.NewText(name + "Speech");
        // These two cursor strings are the ones Play strips from the speech text before it records
        // a line.
        a.flashingCursor = "_"; a.blankCursor = "\u00A0"; a.FACINGRIGHT = a.animateText = true; a.WalkSpeed = 0.5f; a.animatedTextSpeed = 3;
        a.bodySpriteRenderer = a.gameObject.AddComponent<SpriteRenderer>();
        a.UpdateDefaults(name);
        if (talks)
        {
            a.canBeTalked = true;
            a.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
            a.gameObject.AddComponent<InteractiveObject>().Reset();
        }
        return a;
    }

    // A hotspot with the module T, registered under its name.
    internal static T Thing<T>(string name, float x, float y = -3, Transform parent = null) where T : Component
    {
        GameObject go = ExampleScene.New(name, new Vector3(x, y, 0), parent);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        InteractiveObject io = go.AddComponent<InteractiveObject>();
        // When T is InteractiveObject itself, the component already added is reused instead of a
        // second one being added.
        T t = io as T ?? go.AddComponent<T>();
        // Reset runs after the collider is added, then the name is registered so scripts can refer
        // to the hotspot by it.
        io.Reset(); io.UniqueName = name; io.UpdateDefaults(name);
        return t;
    }

    internal static Room Hall()
    {
        GameObject hall = ExampleScene.New("Hall", new Vector3(40, 0, 0));
        hall.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Hall", new Vector2(20, 10));
        Room room = hall.AddComponent<Room>();
        room.Reset();
        return room;
    }

    internal static Quest Quests()
    {
        ExampleScene.New("Quests").AddComponent<QuestManager>();
        EngineHost.Step();
        // The quest manager is stepped once so it has started before FirstSale is looked up.
        return QuestManager.ii.GetQuest("FirstSale");
    }

    internal static bool Seen;

    // Steps until done, clicking each line away; returns "Speaker: line" for each line said. Seen: cond held on some frame.
    internal static List<string> Play(Func<bool> done, Func<bool> cond = null)
    {
        List<string> said = new List<string>();
        Dictionary<Actor, string> talking = new Dictionary<Actor, string>();
        int frame = 0; Seen = false;
        Assert.True(EngineHost.RunUntil(() =>
        {
            // Seen latches: once cond is true on any frame, it stays true.
            Seen |= cond != null && cond();
            foreach (Actor a in VELRALIX_Defaults.ii.DialoggerActors.Values)
            {
                string t = a.speechTextUI.text.Replace(a.flashingCursor, "").Replace(a.blankCursor, "").Trim();
                // While an actor talks, its latest non-empty text replaces the stored one, so the
                // full text is kept rather than a partly animated one; when the actor stops, the
                // stored text is recorded once and removed.
                if (a.TALKING && t != "") talking[a] = t;
                else if (talking.Remove(a, out string line)) said.Add(a.actorName + ": " + line);
            }
            // Speech is clicked away only on every 20th frame while someone talks, giving each
            // line time to show.
            if (VELRALIX_GameState.ii.SOMEONETALKING && ++frame % 20 == 0) EngineHost.Click();
            return done();
        }, 6000));
        Assert.Empty(EngineHost.Exceptions);
        return said;
    }

    internal static List<string> Run(string script, Func<bool> cond = null)
    {
        QuickScript q = new QuickScript { cutsceneScript = script };
        q.Begin();
        return Play(() => q.isDone, cond);
    }

    static bool Sees(string script, Func<bool> cond) { Run(script, cond); return Seen; }

    internal static List<string> Examine(ExampleScene s, Func<bool> cond, params GameEvent[] before)
    {
        // The events run before the lamp's own examine, so the lamp's line is said last.
        s.lamp.GetComponent<Examinable>().beforeActionEvents = before.ToList();
        s.ClickAt(s.lamp.transform.position);
        s.ClickAction(ActorActions.Examine);
        // Done only once the action is over and the cutscene camera has closed again.
        return Play(() => !s.state.PERFORMING_ACTION && !CutsceneCamera.ii.cam.enabled, cond);
    }

    /// <summary>
    /// Within 0.05 units counts as the same place; Distance takes Vector2, so z is ignored.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => Distance(a, b) < 0.05f;
    internal static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

    [Fact]
    public void AQuickScriptInAnActionSaysItsLinesWithTheNamedSpeakers()
    {
        ExampleScene s = Scene();
        NPC linda = Customer();
        List<string> said = Examine(s, () => linda.speechTextUI.color.Equals(Color.red), new QuickScript { cutsceneScript = "// not said\nHello.\n::Linda(red)::Hi there!\nNice lamp.\n::Salesman::Thanks." });
        // The comment line is skipped, a speaker header applies to the following lines until the
        // next header, and the first line, with no header, goes to the player.
        Assert.Equal(new[] { "Salesman: Hello.", "Linda: Hi there!", "Linda: Nice lamp.", "Salesman: Thanks.", "Salesman: A lava lamp. Groovy." }, said);
        Assert.True(Seen);
    }

    [Fact]
    public void CameraAndRoomCommandsMoveFadeZoomShakeAndCut()
    {
        ExampleScene s = Scene();
        Room hall = Hall();
        Camera cam = CutsceneCamera.ii.cam;
        Image fade = VELRALIX_CameraEffects.ii.fadeImage;
        // A size of 0 means only the position is checked.
        Func<Vector3, float, bool> at = (p, size) => Near(cam.transform.position, p) && (size == 0 || Mathf.Abs(cam.orthographicSize - size) < 0.01f);
        Vector3 lamp = s.lamp.transform.position, main = s.mainCamera.transform.position;
        bool close = false;
        Assert.True(Sees("<FadeOut(20)><Wait(0.5)><FadeIn(20)>", () => fade.enabled && fade.color.a > 0.99f));
        Assert.False(fade.enabled);
        Assert.True(Sees("<PanTo(Lamp,5)><Wait(0.5)>", () => at(lamp, 0)));
        Assert.True(Sees("<PanCloseOn(Lamp,5,1)><Wait(0.5)>", () => at(lamp, 2)));
        // close records that the close-up was reached before Default returned the camera to the
        // main view at size 5.
        Assert.True(Sees("<CloseOn(Lamp,0.5)><Default()><Wait(0.5)>", () => (close |= at(lamp, 1.5f)) && at(main, 5)));
        Assert.True(Sees("<Zoom_w(10,0.05)><Wait(0.5)>", () => at(main, 4.5f)));
        Assert.True(Sees("<Zoom(10)><Wait(0.5)>", () => cam.orthographicSize < 4.6f));
        // The shake only has to move the camera off the main position on some frame.
        Assert.True(Sees("<ScreenShake(0.5,1,1)><Wait(0.5)>", () => !at(main, 0)));
        // The waiting shake lasts about its time.
        float start = Time.time;
        Assert.True(Sees("<ScreenShake_w(0.5,1,1)>", () => !at(main, 0)));
        Assert.InRange(Time.time - start, 0.5, 1);
        // The said lines are not needed here; only the cut itself is checked.
        Run("<CutTo(Hall)>");
        Assert.Same(hall, s.roomManager.ActiveRoom);
        Assert.Equal(40, s.mainCamera.transform.position.x);
        // Cutting back to the office with a fade passes through full alpha.
        Assert.True(Sees("<CutToFading(Office,20)>", () => fade.color.a > 0.99f));
        Assert.Same(s.room, s.roomManager.ActiveRoom);
    }

    [Fact]
    public void ActorCommandsSpeakWalkTurnMoveAnimateUnlockAndAct()
    {
        ExampleScene s = Scene();
        NPC linda = Customer();
        Openable door = Thing<Openable>("Door", -9);
        door.State = OpenableStates.Locked;
        door.gameObject.AddComponent<Lockable>();
        Examinable look = door.gameObject.AddComponent<Examinable>();
        look.examineText = new[] { "A sturdy door." };
        look.MoveActorBeforeAction = false;
        Animator anim = s.lamp.gameObject.AddComponent<Animator>();
        anim.Transitions["Glow"] = "Glowing"; anim.Transitions["Dim"] = "Off";
        string script = "<Say(Linda,Hello,red)>\n<WalkTo(Linda,Lamp,-2)>\n<LookAt(Door,Linda)>\n<Animate(Lamp,Glow)><Animate_w(Lamp,Glow)>\n<Animate_w(Lamp,Dim,Off)>\n<Unlock(Door)>\n"
            + "<MoveTo(Lamp,20,0.5,0.5)>\n<MoveFromTo(Lamp,20,0,0,0.25,0.5)>\n<ExecuteAction(Door,Examine)>";
        bool red = false, glowed = false, centred = false;
        List<string> said = Examine(s, () =>
        {
            red |= linda.speechTextUI.color.Equals(Color.red); glowed |= anim.CurrentState == "Glowing";
            // MoveTo with 0.5, 0.5 puts the lamp at the origin, the middle of the office.
            return centred |= Near(s.lamp.transform.position, Vector3.zero);
        }, new QuickScript { cutsceneScript = script });
        Assert.Equal(new[] { "Linda: Hello", "Salesman: A sturdy door.", "Salesman: A lava lamp. Groovy." }, said);
        // LookAt turned Linda to face the door on the left.
        Assert.True(red && glowed && centred && !linda.FACINGRIGHT);
        Assert.True(Distance(linda.transform.position, new Vector2(4, -3)) < 0.3f);
        Assert.Equal("Off", anim.CurrentState);
        Assert.Equal(OpenableStates.Closed, door.State);
        // MoveFromTo ends a quarter of the way across: with the middle at 0, the quarter point at
        // x -5 fits a room 20 wide.
        Assert.True(Near(s.lamp.transform.position, new Vector2(-5, 0)));
    }

    [Fact]
    public void QuestCommandsAndTagsStartUpdateEndAndCreateQuests()
    {
        Scene();
        // Quests starts the quest manager and returns FirstSale.
        Quest sale = Quests();
        // The update meets FirstSale's condition, so it ends; QuestEnd ends the quest the tag made.
        List<string> said = Run("<QuestStart(FirstSale)>\n<QuestUpdate(FirstSale,sold,true)>\n<Promo.active = yes>Promo on.\n<QuestEnd(Promo)>",
            () => sale.State == k.Started);
        // Seen shows FirstSale was Started on some frame before the update completed it.
        Assert.True(Seen);
        Assert.Equal(k.Completed, sale.State);
        // The tag line created a Promo quest that did not exist before, and QuestEnd completed it.
        Assert.Equal(k.Completed, QuestManager.ii.GetQuest("Promo").State);
        Assert.Equal(new[] { "Salesman: Promo on." }, said);
    }

    [Fact]
    public void AWrongParameterCountOrAnUnknownActorDropsTheLine()
    {
        Scene();
        // Each dropped line loses its text as well: the FadeOut with two parameters, the unknown
        // speaker header, the Say to Nobody and the Say with one parameter.
        List<string> said = Run("<FadeOut(1,2)>Dropped.\nNext.\n::Nobody::Hi.\n<Say(Nobody,Hi)>Dropped.\n<Say(Salesman)>Dropped.\nLast.");
        Assert.Equal(new[] { "Salesman: Next.", "Salesman: Last." }, said);
        // Two wrong counts and two unknown actors each leave one log line.
        Assert.Equal(2, EngineHost.Log.Count(l => l.Contains("Incorrect Number of parameters")));
        Assert.Equal(2, EngineHost.Log.Count(l => l.Contains("No actor Nobody")));
    }

    [Fact]
    public void ExecuteActionTakesAnItemAndWarnsForAnObjectWithoutOne()
    {
        ExampleScene s = Scene();
        Thing<InteractiveObject>("Door", -9);
        // The Door has no Take action and only logs a warning; the lamp carries an Item, so the
        // second Play waits until it is taken.
        Run("<ExecuteAction(Door,Take)><ExecuteAction(Lamp,Take)>");
        Assert.Equal(new[] { "Salesman: TAKE ANIMATION GOES HERE" }, Play(() => s.lamp.GetComponent<Item>().Taken));
        Assert.Contains(EngineHost.Log, l => l.Contains("No action Take"));
    }
}
