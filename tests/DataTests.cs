/*
 * Exercises data logs, quests, private messages, saving and the debug console in a built example
 * scene. Most tests call AddParts after ExampleScene.Build to add the managers, a phablet with a
 * hidden canvas, a datalog panel with a button prefab and text fields, the console and a data
 * cube. They then drive the game by clicks, through the managers' ii fields, or by invoking
 * console methods through reflection. The host is stepped between actions, and the tests check
 * listed buttons, panel texts, state flags, the log and EngineHost.Exceptions. The quest and
 * parser tests reset the host themselves and build only what they read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PELRINIX;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using VELRALIX.DataLogsManager;
using VELRALIX.UI.PhabletPanels;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Set by AddParts, so only the tests that call it may use these fields.
    /// </summary>
    PhabletGUI phablet;
    ContentPanel panel;
    VELRALIXDebugConsole console;
    InteractiveObject cube;

    // The scene's phablet, data managers, save system, debug console and a data cube holding DL002.
    void AddParts(ExampleScene s)
    {
        // Each manager sits on its own object; the tests reach most of them later through their ii
        // fields rather than through kept references.
        ExampleScene.New("QuestManager").AddComponent<QuestManager>();
        ExampleScene.New("Messages").AddComponent<PrivateMessagesController>();
        ExampleScene.New("SaveSystem").AddComponent<SaveSystem>();
        console = ExampleScene.New("Console").AddComponent<VELRALIXDebugConsole>();
        phablet = ExampleScene.New("Phablet").AddComponent<PhabletGUI>();
        phablet.canvas = phablet.gameObject.AddComponent<Canvas>();
        // Starts disabled, so canvas.enabled can be read as whether the phablet is showing.
        phablet.canvas.enabled = false;
        // The chained assignment gives the controller its content panel and keeps the same
        // ContentPanel in the panel field.
        panel = ExampleScene.New("Datalogs").AddComponent<DataLogController>().contentPanel = ExampleScene.New("Content").AddComponent<ContentPanel>();
        // Each listed datalog gets a copy of this prefab, and its child Text is what Listed reads
        // back.
        GameObject prefab = ExampleScene.New("DatalogButton");
        prefab.AddComponent<Image>(); prefab.AddComponent<Button>();
        ExampleScene.NewText("Label").transform.SetParent(prefab.transform);
        // The asserts below show title receiving the datalog id (DL002) and subtitle its title
        // (Sales tips).
        panel.leftPanel = new ContentPanel.LeftPanel { buttonPanel = ExampleScene.New("Buttons"), buttonPrefab = prefab, rightPanel = new ContentPanel.RightPanel {
            title = ExampleScene.NewText("Id"), subtitle = ExampleScene.NewText("Title"), userName = ExampleScene.NewText("User"), body = ExampleScene.NewText("Body"), portrait = ExampleScene.New("Portrait").AddComponent<Image>() } };
        cube = ScriptTests.Thing<InteractiveObject>("Cube", -3, -1);
        cube.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Cube", new Vector2(1, 1));
        cube.gameObject.AddComponent<DataCube>().dataLogID = "DL002";
        // Reset runs after the sprite renderer and DataCube are added, and the sweet spot is
        // assigned after it so this value is the one that holds.
        cube.Reset();
        cube.sweetSpotCoordinates = new Vector2(0, -2);
        s.lamp.UniqueName = "Lamp"; s.lamp.UpdateDefaults("Lamp");
        // One step lets the new components start before any test uses them.
        EngineHost.Step();
    }

    /// <summary>
    /// Texts of every Text under the button panel in hierarchy order, one per listed datalog
    /// button.
    /// </summary>
    string[] Listed() => panel.leftPanel.buttonPanel.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

    /// <summary>
    /// Picks the first console method, public or not, whose name and parameter count match, and
    /// invokes it; First throws when none matches.
    /// </summary>
    void Press(string button, params object[] args) => typeof(VELRALIXDebugConsole).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        .First(m => m.Name == button && m.GetParameters().Length == args.Length).Invoke(console, args);

    /// <summary>
    /// The Use action stays in progress while the phablet shows, even two seconds after the reader
    /// opens, and ends only once the phablet is closed.
    /// </summary>
    [Fact]
    public void UsingADataCubeListsItsDatalogAndHoldsTheActionUntilThePhabletCloses()
    {
        ExampleScene s = ExampleScene.Build();
        AddParts(s);
        s.ClickAt(cube.transform.position);
        s.ClickAction(ActorActions.Use);
        Assert.True(EngineHost.RunUntil(() => s.state.DATALOG_READER_OPEN, 1200));
        EngineHost.StepSeconds(2);

        Assert.True(s.state.PERFORMING_ACTION && phablet.canvas.enabled);
        Assert.Equal(new[] { "Sales tips" }, Listed());
        Assert.StartsWith("Smile.", panel.leftPanel.rightPanel.body.text);
        PhabletGUI.ii.Close();
        Assert.True(EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION, 60));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void QuestConditionRules()
    {
        EngineHost.Reset();
        new GameObject("QuestManager").AddComponent<QuestManager>();
        EngineHost.Step();
        QuestManager qm = QuestManager.ii;
        // FirstSale comes from the manager's own data, while Two is built here with an int and a
        // string condition and put straight into questList.
        Quest first = qm.GetQuest("FirstSale"), two = new Quest("Two");
        two.Conditions["a"] = 1; two.Conditions["b"] = "yes";
        qm.questList["Two"] = two;

        qm.UpdateQuest("FirstSale", "sold", true);      // not started: never ends
        Assert.Equal(k.None, first.State);
        first.Start();
        // A value that doesn't match leaves a started quest started.
        qm.UpdateQuest("FirstSale", "sold", "no");
        Assert.Equal(k.Started, first.State);
        qm.UpdateQuest("FirstSale", "sold", "TRUE");    // text compared, case ignored
        Assert.Equal(k.Completed, first.State);

        two.Start();
        qm.UpdateQuest("Two", "a", 1);                 // b still missing
        Assert.Equal(k.Started, two.State);
        // "Yes" matches "yes" and, with a already met, both conditions now hold, so the quest
        // completes.
        qm.UpdateQuest("Two", "b", "Yes");
        Assert.Equal(k.Completed, two.State);

        // An unknown quest name is only logged as a warning, with no exception.
        qm.UpdateQuest("Nobody", "a", 1);
        Assert.Contains("Warning: No quest named Nobody", EngineHost.Log);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ReceivedDatalogsAreListedOnceAndOpenOnThePhabletAndMessagesComeFromTheFile()
    {
        ExampleScene s = ExampleScene.Build();
        s.defaults.UserPortraits["Manager"] = Sprite.Create("ManagerFace", new Vector2(1, 1));
        AddParts(s);
        // Index 0 and 1 list two datalogs; receiving DL001 again by object adds no second button,
        // and the right panel then shows DL001.
        DataLogController.ii.ReceiveDatalog(0);
        DataLogController.ii.ReceiveDatalog(1);
        DataLogController.ii.ReceiveDatalog(DataLogController.ii.GetDatalog("DL001"));
        Assert.Equal(new[] { "Welcome aboard", "Sales tips" }, Listed());
        Assert.Equal("DL001", panel.leftPanel.rightPanel.title.text);

        // The second button opens DL002, whose user name picks the portrait stored under "Manager"
        // in the defaults.
        panel.leftPanel.buttonPanel.GetComponentsInChildren<Button>()[1].onClick.Invoke();
        ContentPanel.RightPanel right = panel.leftPanel.rightPanel;
        Assert.Equal(new[] { "DL002", "Sales tips", "Manager", "ManagerFace" }, new[] { right.title.text, right.subtitle.text, right.userName.text, right.portrait.sprite.name });
        Assert.True(phablet.canvas.enabled && s.state.PHABLET_OPEN && s.state.DATALOG_READER_OPEN);
        PhabletGUI.ii.Close();
        Assert.False(phablet.canvas.enabled || s.state.PHABLET_OPEN || s.state.DATALOG_READER_OPEN);

        PrivateMessagesController.ii.ReceivePM("Manager", "quota");
        PrivateMessagesController.ii.ReceivePM("Manager", "welcome");
        // A key with no stored message logs a warning and adds nothing, so only two texts are
        // received.
        PrivateMessagesController.ii.ReceivePM("Manager", "missing");
        Assert.Equal(new[] { "Remember the quota: ten sales by Friday.", "Good luck on your first day!" }, PrivateMessagesController.ii.receivedMessages.Select(m => m.Text));
        Assert.Contains("Warning: No private message stored under missing", EngineHost.Log);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ASavedGameLoadsBackMovedObjectsTheirStateAndTheRoom()
    {
        ExampleScene s = ExampleScene.Build();
        Room hall = ScriptTests.Hall();
        AddParts(s);
        s.lamp.transform.position = new Vector3(4, -2, 0);
        s.lamp.SwitchState(ObjectStates.NonInteractive);
        // The saved state has the lamp at (4, -2) and NonInteractive; everything changed after
        // this must be undone by the load.
        SaveSystem.ii.SaveState("DataTestsSlot");

        // The room change runs as a coroutine and is advanced by the step below.
        s.roomManager.StartCoroutine(s.roomManager.ISetActiveRoom(hall));
        s.lamp.transform.position = new Vector3(1, 2, 0);
        s.lamp.SwitchState(ObjectStates.Hidden);
        EngineHost.Step();
        SaveSystem.ii.LoadState("DataTestsSlot");
        EngineHost.Step();

        Assert.Equal(s.room, s.roomManager.ActiveRoom);
        Assert.Equal(new Vector3(4, -2, 0), s.lamp.transform.position);
        Assert.Equal(ObjectStates.NonInteractive, s.lamp.State);
        Assert.Equal(ExampleScene.NonInteractiveLayer, s.lamp.gameObject.layer);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheDebugConsoleButtonsWork()
    {
        ExampleScene s = ExampleScene.Build();
        AddParts(s);
        Press("TogglePhablet");
        Assert.True(phablet.canvas.enabled);
        Press("TogglePhablet");
        Assert.False(phablet.canvas.enabled);
        // Receiving by index through the console also opens the reader.
        Press("ReceiveDatalog", 1);
        Assert.True(s.state.DATALOG_READER_OPEN);
        Assert.Equal(new[] { "Sales tips" }, Listed());
        Press("ReceivePM", "Manager", "welcome");
        // The three-argument overload takes the message text directly instead of a stored key.
        Press("ReceivePM", "Boss", "note", "Call me.");
        Assert.Equal(new[] { "Good luck on your first day!", "Call me." }, PrivateMessagesController.ii.receivedMessages.Select(m => m.Text));
        QuestManager.ii.GetQuest("FirstSale").Start();
        Press("UpdateQuest", "FirstSale", "sold", "true");
        Assert.Equal(k.Completed, QuestManager.ii.GetQuest("FirstSale").State);
        Press("SaveGame");
        s.lamp.transform.position = new Vector3(1, 2, 0);
        // The load puts the lamp back at its scene position (6, -1), since it was saved before
        // being moved.
        Press("LoadGame");
        Assert.Equal(new Vector3(6, -1, 0), s.lamp.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheParsersGiveTypedValuesFromTheirFiles()
    {
        EngineHost.Reset();
        string path = Path.GetTempFileName();
        // A comment line, the header, a blank line, then a braced block of comma-separated
        // key=value pairs.
        File.WriteAllText(path, "// note\nItem\n\n{\nn=3, f=3.5, b=true\ns=some text, fl=A|B\n}\n");
        List<string> seen = new List<string>();
        Action<string, GameData> set = (key, value) => seen.Add(key + ":" + value.type + ":" + value);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, so 3.5 still parsing as a float shows the
        // parser doesn't depend on the current culture; the finally restores it.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { PCParser.ParseDataFile(path, h => seen.Add("header " + h), () => seen.Add("{"), () => seen.Add("}"), set); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(new[] { "header Item", "{", "n:INT:3", "f:FLOAT:3.5", "b:BOOL:True", "s:STRING:some text", "fl:INT:0", "}" }, seen);

        seen.Clear();
        File.WriteAllText(path, "Q\n{\n[Properties]\nsold=false\n[Conditions]\nsold=true\n}\n");
        // Section lines reach the sub callback without their brackets, giving "Properties" and
        // "Conditions"; the property and open callbacks are ignored here.
        QuestParser.ParseDataFile(path, h => seen.Add("header " + h), sub => seen.Add("[" + sub), p => { }, () => { }, () => seen.Add("end"), set);
        Assert.Equal(new[] { "header Q", "[Properties", "sold:BOOL:False", "[Conditions", "sold:BOOL:True", "end" }, seen);
        File.Delete(path);
    }
}
