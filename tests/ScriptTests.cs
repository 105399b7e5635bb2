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
        return Play(() => !s.state.PERFORMING_ACTION, cond);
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
}
