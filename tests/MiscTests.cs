/*
 * Checks several small engine behaviours on the scene ExampleScene builds: music that advances by
 * itself, audio helpers on a hotspot, a splash that fades and loads a scene, an animator behaviour
 * that writes a bool, and draw order by height. Each test builds a fresh scene and drives time
 * through EngineHost, stepping frames or seconds before it asserts. Each assertion therefore holds
 * only at the moment those steps reach.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VELRALIX;
using Xunit;

public class MiscTests
{
    [Fact]
    public void JukeBoxPlaysTheNextClipWhenSilentAndWrapsAround()
    {
        ExampleScene s = ExampleScene.Build();
        JukeBox jukeBox = ExampleScene.New("JukeBox").AddComponent<JukeBox>();
        jukeBox.audioSource = jukeBox.gameObject.AddComponent<AudioSource>();
        // Three clips of 1.5 seconds are sampled once a second, so each clip is seen about twice
        // and the list wraps back to the first after C.
        jukeBox.musicCollection = new List<AudioClip> { AudioClip.Create("A", 1.5f), AudioClip.Create("B", 1.5f), AudioClip.Create("C", 1.5f) };
        List<string> played = new List<string>();
        // One frame runs first so the jukebox has started a clip before the timed sampling begins.
        EngineHost.Step();
        for (int i = 0; i < 8; i++)
        {
            EngineHost.StepSeconds(1);
            Assert.True(jukeBox.audioSource.isPlaying);
            played.Add(jukeBox.audioSource.clip.name);
        }
        // The sequence begins at B, not A, and comes back to A after C, which is the wrap-around
        // this test is named for.
        Assert.Equal("B C C A A B B C", string.Join(" ", played));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BaseObjectAudioCallsPlayOnceLoopAndStop()
    {
        ExampleScene s = ExampleScene.Build();
        AudioClip buzz = AudioClip.Create("Buzz", 1), hum = AudioClip.Create("Hum", 1);
        s.lamp.AudioPlayOnce(buzz);
        // With no AudioSource attached, playing only logs this warning; the test then adds a
        // source and steps once before calling again.
        Assert.Contains("Warning: No audioSource to play the clip: Buzz in LampPlease attach an auidoSource first.", EngineHost.Log);
        AudioSource source = s.lamp.gameObject.AddComponent<AudioSource>();
        EngineHost.Step();

        s.lamp.AudioPlayOnce(buzz);
        Assert.True(source.isPlaying && !source.loop);
        s.lamp.AudioPlayLooping(buzz);
        Assert.True(source.isPlaying && source.loop);
        // Stopping a clip other than the one playing leaves playback running; only stopping Buzz
        // ends it.
        s.lamp.AudioStop(hum);
        Assert.True(source.isPlaying);
        s.lamp.AudioStop(buzz);
        Assert.False(source.isPlaying);

        s.lamp.AudioPlayLooping(hum);
        s.lamp.AudioStopAll();
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void SplashFadesInAndOutThenLoadsTheGameScene()
    {
        ExampleScene s = ExampleScene.Build();
        splash screen = ExampleScene.New("Splash").AddComponent<splash>();
        screen.ui = screen.gameObject.AddComponent<Image>();
        // The image starts red with zero alpha; the later check that green is still zero shows
        // only alpha is faded.
        screen.ui.color = new Color(1, 0, 0, 0);
        screen.seconds = 2;
        // With two seconds per fade the image is near full alpha three seconds in and near
        // transparent at 5.2 seconds with no scene loaded yet; one more second loads the game
        // scene.
        EngineHost.StepSeconds(3);
        Assert.True(screen.ui.color.a > 0.95f);
        Assert.Equal(0f, screen.ui.color.g);
        EngineHost.StepSeconds(2.2f);
        Assert.True(screen.ui.color.a < 0.05f);
        Assert.Null(SceneManager.LastLoadedScene);
        EngineHost.StepSeconds(1);
        Assert.Equal("80sSalesManSimulator", SceneManager.LastLoadedScene);
    }

    /// <summary>
    /// Records the Busy bool each time a state is entered or left, to see what SetParam wrote just
    /// before.
    /// </summary>
    class BoolWatch : StateMachineBehaviour
    {
        public List<bool> seen = new List<bool>();
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) => seen.Add(animator.GetBool("Busy"));
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) => seen.Add(animator.GetBool("Busy"));
    }

    [Fact]
    public void SetParamWritesItsBoolOnStateEnterAndTheInverseOnExit()
    {
        ExampleScene s = ExampleScene.Build();
        Animator head = s.player.headAnimator;
        BoolWatch watch = new BoolWatch();
        head.Behaviours.Add(new SetParam { parameter = "Busy", state = true });
        // The watch is added after SetParam, so on each enter and exit it reads the value SetParam
        // has just written.
        head.Behaviours.Add(watch);
        head.Transitions["Wave"] = "Waving";
        EngineHost.Step();
        head.SetTrigger("Wave");
        EngineHost.Step();
        // The first Step enters the start state (true), the Wave trigger leaves it (the inverse,
        // false), and entering Waving gives true again.
        Assert.Equal(new[] { true, false, true }, watch.seen);
    }

    [Fact]
    public void PlayerActorsAndObstaclesSortByHeight()
    {
        ExampleScene s = ExampleScene.Build();
        GameObject customer = ExampleScene.New("Customer", new Vector3(2, -2.35f, 0), s.room.transform);
        Actor actor = customer.AddComponent<Actor>();
        actor.bodySpriteRenderer = customer.AddComponent<SpriteRenderer>();
        actor.headSpriteRenderer = ExampleScene.New("CustomerHead", Vector3.zero, customer.transform).AddComponent<SpriteRenderer>();
        s.lamp.obstacle = true;
        EngineHost.Step();
        // The numbers fit an order of minus ten times the y position cut to an integer: the
        // customer at y -2.35 gets 23 and its head one more, 24.
        Assert.Equal(30, s.player.bodySpriteRenderer.sortingOrder);
        Assert.Equal(23, actor.bodySpriteRenderer.sortingOrder);
        Assert.Equal(24, actor.headSpriteRenderer.sortingOrder);
        Assert.Equal(10, s.lamp.spriteRenderer.sortingOrder);

        s.player.transform.position = new Vector3(-6, -1.5f, 0);
        s.lamp.transform.position = new Vector3(6, -2, 0);
        EngineHost.Step();
        // The player moved to y -1.5 gets 15 and the obstacle lamp at y -2 gets 20, so orders
        // follow each move on the next frame.
        Assert.Equal(15, s.player.bodySpriteRenderer.sortingOrder);
        Assert.Equal(20, s.lamp.spriteRenderer.sortingOrder);
        Assert.Empty(EngineHost.Exceptions);
    }
}
