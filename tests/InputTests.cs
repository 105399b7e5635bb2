/*
 * Checks player input and speech in the example scene: keyboard walking, the click action popup,
 * right-click examine modes, walking to a sweet spot, and how Say types, pauses and ends lines.
 * Each test builds a fresh scene, changes components or options, and steps EngineHost by frames or
 * seconds. The checks cover positions, shown texts, sprites and state flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using Xunit;

public class InputTests
{
    /// <summary>
    /// The player starts at x 4.5 with a thin wall at x 7.5; six seconds of right input leave it
    /// between 6.3 and 6.5, short of the wall, with the lamp in focus.
    /// </summary>
    [Fact]
    public void KeyboardWalksUnderTheLampUntilTheWallAndItsKeyExaminesIt()
    {
        ExampleScene s = ExampleScene.Build();
        s.controls.inputType = InputType.Keyboard;
        s.player.transform.position = new Vector3(4.5f, -3, 0);
        GameObject wall = ExampleScene.New("Wall", new Vector3(7.5f, -1, 0));
        wall.layer = ExampleScene.WallLayer;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 2);
        EngineHost.Step();
        EngineHost.SetAxis("Horizontal", 1);
        EngineHost.StepSeconds(6);

        Assert.InRange(s.player.transform.position.x, 6.3f, 6.5f);
        Assert.Same(s.lamp, s.player.FocusedObject);
        Assert.Equal("Lamp", s.hotspots.HotspotText);
        Assert.Equal("t  l  ", s.hotspots.actionText.GetComponent<Text>().text);
        EngineHost.SetAxis("Horizontal", 0);
        EngineHost.KeyDown("l");
        EngineHost.Step();
        Assert.Equal("A lava lamp. Groovy.", s.WaitForLine(s.player));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ClickOnAHotspotShowsOneButtonPerActionInsideTheRoomAndRunsTheClickedOne()
    {
        ExampleScene s = ExampleScene.Build();
        InteractiveObject obj = ScriptTests.Thing<InteractiveObject>("Cabinet", 9.3f, 4);
        obj.allowedActions = new List<ActorActions> { ActorActions.Examine, ActorActions.Use, ActorActions.Open, ActorActions.Take, ActorActions.Talk };
        VELRALIX_Defaults.UISpriteAnimations look = new VELRALIX_Defaults.UISpriteAnimations { idle = Sprite.Create("idle", Vector2.one), frame1 = Sprite.Create("frame1", Vector2.one) };
        s.defaults.UIButtonsSprites[ActorActions.Examine] = look;
        EngineHost.Step();

        s.ClickAt(new Vector2(9.5f, 4.5f));
        Assert.Equal("Cabinet", s.popup.Title.text);
        Assert.Equal(new[] { "Examine", "Use", "Open", "Take", "Talk" }, s.PopupActions());
        Assert.True(ScriptTests.Distance(s.popup.transform.position, new Vector2(9.5f - 4 / 3f, 4.5f - 4 / 3f)) < 0.01f);
        Image button = s.popup.buttons[0].image;
        // Hovering the Examine button shows frame1 of the sprites set above, and a second later it
        // is back on idle.
        s.popup.OnButtonEnter(0);
        EngineHost.Step();
        Assert.Same(look.frame1, button.sprite);
        EngineHost.StepSeconds(1);
        Assert.Same(look.idle, button.sprite);

        // The lamp allows only Examine and Take, so the popup shows just those two.
        s.ClickAt(s.lamp.transform.position);
        Assert.Equal(new[] { "Examine", "Take" }, s.PopupActions());
        s.ClickAction(ActorActions.Examine);
        Assert.False(s.popup.IsOpen());
        // A second popup is destroyed and leaves the first as the one in use.
        ExampleScene.New("Popup2").AddComponent<ActionsPopup>();
        EngineHost.Step();
        Assert.Same(s.popup, ActionsPopup.ii);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Each row gives the mode, the examine lines, and the three results joined by |, for example
    /// LinearText with A|B gives A, B and then A again. With no lines LinearText falls back to
    /// "Nothing special." each time, and Event says nothing, so three empty results.
    /// </summary>
    [Theory]
    [InlineData(Examinable.examineType.LinearText, "A|B", "A|B|A")]
    [InlineData(Examinable.examineType.LinearText, "", "Nothing special.|Nothing special.|Nothing special.")]
    [InlineData(Examinable.examineType.LinearThenLastText, "A|B", "A|B|B")]
    [InlineData(Examinable.examineType.LinearThenRandomText, "A|B", "A|B|Nothing special.")]
    [InlineData(Examinable.examineType.RandomText, "A|B", "C|C|C", "C")]
    [InlineData(Examinable.examineType.Event, "A|B", "||")]
    public void RightClicksExamineByTheExamineMode(Examinable.examineType mode, string texts, string expected, string randomText = null)
    {
        ExampleScene s = ExampleScene.Build();
        Examinable examinable = s.lamp.GetComponent<Examinable>();
        examinable.examineBehaviour = mode;
        // Without its own random lines the object uses the defaults.
        examinable.useRandomDefaultsTexts = randomText == null;
        if (randomText != null) examinable.RandomText = new[] { randomText };
        examinable.examineText = texts == "" ? new string[0] : texts.Split('|');
        examinable.MoveActorBeforeAction = false;
        // With animation off the whole line appears at once, so one read captures it.
        s.player.animateText = false;
        EngineHost.Step();
        List<string> said = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            // A right click examines straight away without opening the popup.
            s.ClickAt(s.lamp.transform.position, 1);
            Assert.False(s.popup.IsOpen());
            // Stops either when a line shows or when the action ends without one, so Event mode
            // records an empty string.
            EngineHost.RunUntil(() => s.player.speechTextUI.text != "" || !s.state.PERFORMING_ACTION);
            said.Add(s.player.speechTextUI.text);
            EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION);
        }
        Assert.Equal(expected, string.Join("|", said));
    }

    [Fact]
    public void ExamineWalksToTheSweetSpotBeforeItsEventsAndFacesTheLamp()
    {
        ExampleScene s = ExampleScene.Build();
        s.player.transform.position = new Vector3(8, -3, 0);
        s.lamp.sweetSpotCoordinates = new Vector2(-1.5f, -2);
        Examinable examinable = s.lamp.GetComponent<Examinable>();
        examinable.beforeActionEvents = new List<GameEvent> { new PlayerSay { message = "Let me see." } };
        EngineHost.Step();
        s.ClickAt(s.lamp.transform.position);
        s.ClickAction(ActorActions.Examine);

        Assert.Equal("Let me see.", s.SayAndSkip(s.player));
        Assert.True(ScriptTests.Distance(s.player.transform.position, new Vector2(4.5f, -3)) < 0.3f);
        Assert.Equal("A lava lamp. Groovy.", s.SayAndSkip(s.player));
        Assert.True(s.player.FACINGRIGHT);
    }

    [Fact]
    public void SayTypesEachLineWithTheCursorPauseEmotionAndPlaceholderAndWaitsForAClick()
    {
        ExampleScene s = ExampleScene.Build();
        EngineHost.Step();
        Text text = s.player.speechTextUI;
        s.player.FocusedObject = s.lamp;
        s.player.Say("[angry]Nice^ $obj.\nBye.");

        // At the pause the cursor follows "Nice", and the text stays so for 0.4 s.
        Assert.True(EngineHost.RunUntil(() => text.text == "Nice_"));
        EngineHost.StepSeconds(0.4f);
        Assert.Equal("Nice_", text.text);
        Assert.Equal("Nice lava lamp.", s.WaitForLine(s.player));
        // The [angry] tag shows up in the head animator's Emotion integer.
        Assert.Equal(13, s.player.headAnimator.GetInteger("Emotion"));
        EngineHost.StepSeconds(2);
        // After the line ends the cursor alternates between "_" and a no-break space.
        Assert.Contains(text.text, new[] { "Nice lava lamp._", "Nice lava lamp.\u00A0" });
        s.ClickAt(new Vector2(0, 4));
        Assert.Equal("Bye.", s.WaitForLine(s.player));
        Assert.True(s.player.TALKING);
        s.ClickAt(new Vector2(0, 4));
        Assert.True(EngineHost.RunUntil(() => !s.player.TALKING, 60));
        Assert.Equal("", text.text);
    }

    [Fact]
    public void SpeechEndsAtTheAmpersandGoesToTheCloseUpAndStaysItsReadingTimeWhenNotAnimated()
    {
        ExampleScene s = ExampleScene.Build();
        VELRALIX_CloseUpCam closeUp = ExampleScene.New("CloseUp").AddComponent<VELRALIX_CloseUpCam>();
        closeUp.cam = closeUp.gameObject.AddComponent<Camera>();
        closeUp.cam.enabled = false;
        s.player.CloseUpCamera = closeUp;
        s.player.closeUpCamSpeechTextUI = closeUp.closeUpText = ExampleScene.NewText("CloseUpText");
        EngineHost.Step();

        HashSet<string> shown = new HashSet<string>();
        s.player.Say("Bye&gone");
        Assert.True(EngineHost.RunUntil(() => { shown.Add(s.player.speechTextUI.text); return !s.player.TALKING && shown.Count > 1; }, 120));
        Assert.Contains("Bye_", shown);
        Assert.DoesNotContain(shown, t => t.Contains("g"));

        // In close-up the line appears on the close-up text and the main text stays empty.
        s.player.UseCloseUpCamera(true);
        s.player.Say("Close.");
        Assert.Equal("Close.", s.WaitForLine(s.player));
        Assert.True(closeUp.cam.enabled);
        Assert.Equal("", s.player.mainCamSpeechTextUI.text);
        s.ClickAt(new Vector2(0, 4));
        EngineHost.RunUntil(() => !s.player.TALKING);
        s.player.UseCloseUpCamera(false);

        // Without animation a six-word line stays shown at 1.9 s and is gone by 2.1 s.
        s.player.animateText = false;
        s.player.Say("one two three four five six");
        EngineHost.StepSeconds(1.9f);
        Assert.Equal("one two three four five six", s.player.speechTextUI.text);
        Assert.True(s.player.TALKING);
        EngineHost.StepSeconds(0.2f);
        Assert.False(s.player.TALKING);
        Assert.Equal("", s.player.speechTextUI.text);
    }

    [Fact]
    public void AMoveWhileWalkingAndTalkingLetsTheLineEnd()
    {
        ExampleScene s = ExampleScene.Build();
        s.controls.leftClickSkipSpeech = false;
        // A walk animator whose mirror list has an empty slot.
        s.player.bodyAnimator = s.player.gameObject.AddComponent<Animator>();
        s.player.animatorWalkingParameter = "Walking";
        s.player.actorMirrors = new List<ActorMirror> { null };
        EngineHost.Step();
        s.ClickAt(new Vector2(3, -3));
        s.player.Say("On my way.");
        EngineHost.Step(10);
        s.ClickAt(new Vector2(-3, -3));
        Assert.True(s.player.WALKING && s.player.bodyAnimator.GetBool("Walking"));
        Assert.Equal("On my way.", s.WaitForLine(s.player));
        // Skipping from code ends the line so the walk, the talk and the scene flag can all
        // finish.
        Actor.SkipNextText(true);
        Assert.True(EngineHost.RunUntil(() => !s.player.TALKING && !s.player.WALKING && !s.state.SOMEONETALKING, 1200));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnActorWithoutAHeadAnimatorPausesAndStopsAtTheMarkers()
    {
        ExampleScene s = ExampleScene.Build();
        NPC linda = ScriptTests.Customer();
        EngineHost.Step();
        HashSet<string> shown = new HashSet<string>();
        linda.Say("Hi ^there&gone");
        Assert.True(EngineHost.RunUntil(() => { shown.Add(linda.speechTextUI.text); return !linda.TALKING && shown.Count > 1; }, 300));
        Assert.Contains("Hi there_", shown);
        Assert.False(s.state.SOMEONETALKING);
        Assert.Empty(EngineHost.Exceptions);
    }
}
