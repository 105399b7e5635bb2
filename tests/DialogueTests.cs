using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using Xunit;

public class DialogueTests
{
    static readonly string Boombox = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Resources/Dialogues/Linda.Boombox.json"));
    NPC linda, bob;
    VELRALIX_DialogueGUI gui;
    NPC_Spawneer spawner;

    // The shop as the game's scene holds it: two customers sent in by the spawner and the choice buttons. Lines
    // don't keep the game busy (stopMovementWhenTalking off), so the dialogue waits for each line itself.
    ExampleScene Shop(string json)
    {
        ExampleScene s = ExampleScene.Build();
        linda = Customer("Linda", json);
        bob = Customer("Bob", "[]");
        s.player.UpdateDefaults("Salesman");
        gui = ExampleScene.New("DialogueGUI").AddComponent<VELRALIX_DialogueGUI>();
        gui.canvas = gui.gameObject.AddComponent<Canvas>();
        gui.Buttons = new List<VELRALIX_DialogueGUI.ChoiceButton>();
        for (int i = 0; i < 2; i++)
        {
            GameObject b = ExampleScene.New("Choice" + i, Vector3.zero, gui.transform);
            b.AddComponent<Image>();
            gui.Buttons.Add(new VELRALIX_DialogueGUI.ChoiceButton { button = b.AddComponent<Button>(), buttonText = ExampleScene.NewText("ChoiceText" + i) });
        }
        spawner = ExampleScene.New("Spawner").AddComponent<NPC_Spawneer>();
        spawner.customers = new List<NPC_Spawneer.Customer> { new NPC_Spawneer.Customer { actor = linda }, new NPC_Spawneer.Customer { actor = bob } };
        spawner.spot = ExampleScene.New("Spot", new Vector3(4, -2, 0)).transform;
        spawner.away = ExampleScene.New("Away", new Vector3(60, 60, 0)).transform;
        EngineHost.Step();
        return s;
    }

    static NPC Customer(string name, string json)
    {
        NPC npc = ScriptTests.Customer(name, true);
        VELRALIX_Dialogue d = npc.gameObject.AddComponent<VELRALIX_Dialogue>();
        d.DialogueText = new TextAsset(json);
        d.startNodeID = "00000";
        return npc;
    }

    void Talk(ExampleScene s)
    {
        s.ClickAt(linda.transform.position);
        s.ClickAction(ActorActions.Talk);
    }

    List<string> Choices()
    {
        Assert.True(EngineHost.RunUntil(() => gui.IsOpen, 1200));
        return gui.Buttons.FindAll(b => b.button.gameObject.activeSelf).ConvertAll(b => b.buttonText.text);
    }

    void Pick(string title)
    {
        gui.Buttons.Find(b => b.button.gameObject.activeSelf && b.buttonText.text == title).button.onClick.Invoke();
        EngineHost.Step();
    }

    [Fact]
    public void TalkingToTheCustomerPlaysTheDialogueAndSendsTheNextCustomerIn()
    {
        ExampleScene s = Shop(Boombox);
        Talk(s);
        Assert.Equal("Hi! Is that boombox any good?", s.SayAndSkip(linda));
        Assert.Equal("Best in the store. Ask me anything.", s.SayAndSkip(s.player));
        Assert.Equal(new[] { "How loud is it?", "Make the pitch" }, Choices());
        Pick("How loud is it?");
        Assert.Equal("It can wake the whole block.", s.SayAndSkip(s.player));
        Assert.Equal("Wow. Tell me more.", s.SayAndSkip(linda));
        // The dead end leads back to the menu (option off), where the [once] choice is gone.
        Assert.Equal(new[] { "Make the pitch" }, Choices());
        Pick("Make the pitch");
        Assert.Equal("Tape deck, radio and bass. All yours for 99 bucks.", s.SayAndSkip(s.player));
        Assert.Equal("Deal! I'll take it.", s.SayAndSkip(linda));
        Assert.True(EngineHost.RunUntil(() => !s.state.DIALOG, 600));

        Assert.Contains("Waiting 1Seconds.", EngineHost.Log);
        Assert.Equal(6, spawner.customers[0].score);
        Assert.Same(bob, s.state.CurrentCustormer);
        Assert.Equal(spawner.spot.position, bob.transform.position);
        Assert.Equal(spawner.away.position, linda.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData("0", "3", 3, "Bob", 0, true)]    // a 0 ends the bonus: 3 stays 3, and the sale sends the next customer in
    [InlineData("2", "1", 1, "Linda", 1, false)] // 2 doubles to 4, then a 1 is a failed sale: the customer stays
    public void SetNodesScoreTheSaleAndDoubleItWhileTheBonusHolds(string first, string last, int score, string current, int failed, bool deadEndEnds)
    {
        ExampleScene s = Shop(@"[{""id"":""00000"",""type"":""Set"",""variable"":""score"",""value"":""" + first + @""",""next"":""00001""},
            {""id"":""00001"",""type"":""Set"",""variable"":""score"",""value"":""" + last + @"""}]");
        // The dead end comes before any menu, so it ends the talk whatever the option says.
        s.options.DeadEndDialoggerNodesEndsDialog = deadEndEnds;
        Talk(s);
        Assert.True(EngineHost.RunUntil(() => !s.state.DIALOG, 600));
        Assert.Equal(score, spawner.customers[0].score);
        Assert.Equal(failed, spawner.customers[0].totalOfFailedSalesTried);
        Assert.Equal(current, s.state.CurrentCustormer.actorName);
        if (failed == 1)
        {
            // Each failed sale counts, and the third sends the customer off angry.
            Talk(s);
            Assert.True(EngineHost.RunUntil(() => !s.state.DIALOG, 600));
            Talk(s);
            Assert.Equal("Ok, that's enough for me for today.", s.SayAndSkip(linda));
            Assert.Equal(3, spawner.customers[0].totalOfFailedSalesTried);
        }
        Assert.Empty(EngineHost.Exceptions);
    }
}
