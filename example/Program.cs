// The example host: it plays the engine's part for the VELRALIX scripts on the engine stand-in. It builds one
// scene in code the way a scene file holds it, steps frames and feeds the input a player gives, and prints what
// the screen shows as it changes. Blank placeholder sprites stand in for the art.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;

public class ExampleScene
{
    /// <summary>
    /// These are layer numbers; Build turns each into a one-bit mask, e.g. InteractiveLayer 8
    /// becomes 1 &lt;&lt; 8 = 256, while obstacle.layer takes the raw number 11, the bit that
    /// unWalkableMask (2048) holds.
    /// </summary>
    public const int InteractiveLayer = 8, NonInteractiveLayer = 9, HiddenLayer = 10, UnwalkableLayer = 11, WallLayer = 12;

    /// <summary>
    /// Kept so Main and the helper methods can drive and read the scene after Build returns.
    /// </summary>
    public Camera mainCamera;
    public VELRALIX_Defaults defaults;
    public VELRALIX_GameState state;
    public VELRALIX_GameOptions options;
    public Controls controls;
    public RoomManager roomManager;
    public Room room;
    public VELRALIX_Player player;
    public VELRALIX_PlayerMovement movement;
    public Inventory inventory;
    public ActionsPopup popup;
    public VELRALIX_HotSpotsGUI hotspots;
    public InteractiveObject lamp;
    public GameObject obstacle;

    /// <summary>
    /// Builds the scene: the scene-wide objects, the player, one room with its floor and an obstacle, and a lamp
    /// the player can examine and take. The frame after it the scripts wake up and the room becomes active.
    /// </summary>
    public static ExampleScene Build()
    {
        EngineHost.Reset();
        ExampleScene s = new ExampleScene();

        s.mainCamera = New("Main Camera", new Vector3(0, 0, -10)).AddComponent<Camera>();
        // Camera.main finds the camera tagged MainCamera, and the input script converts clicks
        // through it.
        s.mainCamera.gameObject.tag = "MainCamera";
        s.mainCamera.orthographic = true;
        // orthographicSize is half the view height, so the view is 10 units tall, matching the
        // room's 10-unit image.
        s.mainCamera.orthographicSize = 5;

        s.defaults = New("Defaults").AddComponent<VELRALIX_Defaults>();
        s.defaults.InteractiveLayer = 1 << InteractiveLayer;
        s.defaults.NonInteractiveLayer = 1 << NonInteractiveLayer;
        s.defaults.HiddenLayer = 1 << HiddenLayer;
        s.defaults.unWalkableMask = 1 << UnwalkableLayer;
        s.defaults.wallLayer = 1 << WallLayer;
        s.defaults.FocusedObjFriendlyNameVariable = "$obj";
        s.defaults.SelectedObjFriendlyNameVariable = "$sel";
        s.defaults.ActorSpeechWaitSameLine = "^";
        s.defaults.ActorSpeechWaitSameLineTime = 0.5f;
        s.defaults.ExamineDefaults = new[] { "Nothing special." };
        s.defaults.LockedDefaults = new[] { "It's locked." };
        s.defaults.UnusableDefaults = new[] { "That doesn't work." };
        s.defaults.UnlockDefaults = new[] { "Unlocked." };
        s.defaults.OpenDefaults = new[] { "Opened." };
        s.defaults.CloseDefaults = new[] { "Closed." };

        s.state = New("GameState").AddComponent<VELRALIX_GameState>();
        s.options = New("GameOptions").AddComponent<VELRALIX_GameOptions>();
        s.options.ReadableWordsPerSecond = 3;
        s.options.WordsPerSecondMin = 1;
        s.options.WordsPerSecondMax = 5;
        s.controls = New("Controls").AddComponent<Controls>();
        // With Mouse input, the input script takes its click branch instead of HandleKeyboard.
        // leftClickSkipSpeech lets a left click end a line being spoken, and a right click on a
        // hotspot runs Examine.
        s.controls.inputType = InputType.Mouse;
        s.controls.leftClickSkipSpeech = true;
        s.controls.RightClickAction = ActorActions.Examine;
        // This object's Update reads the clicks that ClickAt feeds in each frame.
        New("Input").AddComponent<ClickableAreaColliderScript>();
        New("CutsceneController").AddComponent<CutsceneController>();
        // Placed at (100, 100), far outside the room's 20x10 area.
        New("TemporalTrash", new Vector3(100, 100, 0)).tag = "TemporalTrash";

        GameObject fade = New("Fade");
        fade.AddComponent<VELRALIX_CameraEffects>().fadeImage = fade.AddComponent<Image>();
        fade.GetComponent<Image>().enabled = false;

        ActorSpeech speech = New("ActorSpeech").AddComponent<ActorSpeech>();
        speech.ActorSpeechTextUI = NewText("SharedSpeech");
        speech.BackgroundUIImage = speech.gameObject.AddComponent<Image>();

        s.hotspots = New("HotSpotsGUI").AddComponent<VELRALIX_HotSpotsGUI>();
        s.hotspots.hotspotText = NewText("HotspotText").gameObject;
        s.hotspots.actionText = NewText("ActionText").gameObject;
        // These keys are only read when inputType is Keyboard, so this mouse-driven run never uses
        // them.
        s.hotspots.UseKey = "u"; s.hotspots.TakeKey = "t"; s.hotspots.LookKey = "l"; s.hotspots.OpenKey = "o";

        s.inventory = New("Inventory").AddComponent<Inventory>();
        s.inventory.inventoryCanvas = s.inventory.gameObject.AddComponent<Canvas>();
        s.inventory.inventoryCanvasGroup = s.inventory.gameObject.AddComponent<CanvasGroup>();
        s.inventory.animationFadeSpeed = 0.25f;
        // Three slots, each with its item image disabled; Slots() prints them joined by " | ".
        for (int i = 0; i < 3; i++)
        {
            Inventory.InventorySlot slot = new Inventory.InventorySlot();
            slot.slotGameObject = New("Slot" + i, Vector3.zero, s.inventory.transform);
            slot.slotGameObject.AddComponent<Image>();
            slot.itemSpriteGO = New("SlotItem" + i, Vector3.zero, slot.slotGameObject.transform);
            slot.itemSpriteGO.AddComponent<Image>().enabled = false;
            s.inventory.slots.Add(slot);
        }

        s.popup = New("ActionsPopup").AddComponent<ActionsPopup>();
        s.popup.canvas = s.popup.gameObject.AddComponent<Canvas>();
        s.popup.Title = NewText("PopupTitle");
        s.popup.buttons = new Button[5];
        s.popup.PopUpButtonsList = new List<ActionsPopup.PopUpButtons>();
        for (int i = 0; i < s.popup.buttons.Length; i++)
        {
            // A for loop shares one variable across iterations, so capturing i directly would give
            // every button the final value 5; the copy gives each listener its own index.
            int index = i;
            GameObject buttonObject = New("ActionButton" + i, Vector3.zero, s.popup.transform);
            buttonObject.AddComponent<Image>();
            Button button = buttonObject.AddComponent<Button>();
            button.onClick.AddListener(() => ActionsPopup.ii.GetClickedAction(index));
            s.popup.buttons[i] = button;
            // PopUpButtonsList stays parallel to buttons, with entry i wrapping button i, so
            // ClickAction and PopupActions can use the same index in both.
            s.popup.PopUpButtonsList.Add(new ActionsPopup.PopUpButtons { buttonIndex = i, buttonObject = button });
        }

        CutsceneCamera cutsceneCamera = New("CutsceneCamera", new Vector3(0, 0, -10)).AddComponent<CutsceneCamera>();
        cutsceneCamera.gameObject.AddComponent<Camera>().orthographic = true;
        cutsceneCamera.inventory = s.inventory;

        // The room: a 20x10 image, a floor polygon and a box in the middle of it that nobody can walk through.
        GameObject roomObject = New("Office");
        roomObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Office", new Vector2(20, 10));
        s.room = roomObject.AddComponent<Room>();
        // The next line needs a PolygonCollider2D on the room or one of its children after Reset;
        // without one, GetComponentInChildren returns null and setting points throws.
        s.room.Reset();
        // The floor spans x from -9 to 9 and y from -4.5 to -1.5, so the player's start (-6, -3)
        // and the click at (3, -3) both lie on it.
        s.room.GetComponentInChildren<PolygonCollider2D>().points = new[] { new Vector2(-9, -4.5f), new Vector2(9, -4.5f), new Vector2(9, -1.5f), new Vector2(-9, -1.5f) };
        // A 2x2 box at (0, -3) covers x -1..1 and y -4..-2, right across the straight line from
        // the player to (3, -3), so the walk has to go around it.
        s.obstacle = New("Desk", new Vector3(0, -3, 0), roomObject.transform);
        s.obstacle.layer = UnwalkableLayer;
        s.obstacle.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);

        s.roomManager = New("RoomManager").AddComponent<RoomManager>();
        // The input script finds the walkable area through RoomManager.ii.ActiveRoom when deciding
        // whether a click starts a walk.
        s.roomManager.ActiveRoom = s.room;
        New("WalkableArea").AddComponent<WalkableArea>();

        // The player, with a speech text that follows it.
        GameObject playerObject = New("Player", new Vector3(-6, -3, 0));
        s.player = playerObject.AddComponent<VELRALIX_Player>();
        s.player.actorName = "Salesman";
        // Both references point to the same Text, which WaitForLine reads through speechTextUI.
        s.player.mainCamSpeechTextUI = s.player.speechTextUI = NewText("PlayerSpeech");
        s.player.speechTextColor = Color.white;
        s.player.flashingCursor = "_";
        // U+00A0 is a no-break space; Char.IsWhiteSpace counts it, so the Trim in WaitForLine
        // removes it just like the stripped "_".
        s.player.blankCursor = "\u00A0";
        s.player.animateText = true;
        s.player.animatedTextSpeed = 3;
        s.player.FACINGRIGHT = true;
        s.player.WalkSpeed = 0.5f;
        s.player.headAnimator = New("Head", Vector3.zero, playerObject.transform).AddComponent<Animator>();
        s.player.bodySpriteRenderer = playerObject.AddComponent<SpriteRenderer>();
        s.player.CurrentRoom = s.room;
        s.movement = playerObject.AddComponent<VELRALIX_PlayerMovement>();
        s.movement.player = playerObject;
        // The input script passes this speed to MoveTo when a floor click starts a walk.
        s.movement.movementSpeed = 0.5f;
        s.movement.boxCollider = playerObject.AddComponent<BoxCollider2D>();
        s.movement.boxCollider.size = new Vector2(1, 2);
        s.movement.playerSpeechParent = New("PlayerSpeechParent", Vector3.zero, playerObject.transform);

        // The lamp: examinable and takeable.
        GameObject lampObject = New("Lamp", new Vector3(6, -1, 0), roomObject.transform);
        lampObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Lamp", new Vector2(1, 2));
        lampObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        s.lamp = lampObject.AddComponent<InteractiveObject>();
        Examinable examinable = lampObject.AddComponent<Examinable>();
        examinable.examineBehaviour = Examinable.examineType.LinearText;
        examinable.examineText = new[] { "A lava lamp. Groovy." };
        Item item = lampObject.AddComponent<Item>();
        item.inventorySprite = Sprite.Create("LampIcon", new Vector2(1, 1));
        s.lamp.Reset();
        s.lamp.friendlyName = "lava lamp";
        s.lamp.sweetSpotCoordinates = new Vector2(0, -2);
        return s;
    }

    /// <summary>
    /// The parent is set before the position, and transform.position is a world position, so a
    /// child gets exactly the coordinates given rather than an offset from its parent.
    /// </summary>
    public static GameObject New(string name, Vector3 position = default, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    public static Text NewText(string name)
    {
        return New(name).AddComponent<Text>();
    }

    /// <summary>A left (or right) click where the world point shows on the screen, then one frame.</summary>
    public void ClickAt(Vector2 world, int button = 0)
    {
        // The input script converts back through the same camera, so the click lands on this world
        // point. The single Step lets its Update read the click; button 1 is a right click.
        EngineHost.Click(mainCamera.WorldToScreenPoint(world), button);
        EngineHost.Step();
    }

    /// <summary>The popup button showing this action, clicked as the UI would.</summary>
    public void ClickAction(ActorActions action)
    {
        // Only buttons that are active and whose entry carries the action count; onClick.Invoke
        // runs the same listener a real click would.
        for (int i = 0; i < popup.buttons.Length; i++)
        {
            if (popup.buttons[i].gameObject.activeSelf && popup.PopUpButtonsList[i].buttonAction == action)
            {
                popup.buttons[i].onClick.Invoke();
                EngineHost.Step();
                return;
            }
        }
        // Reached when the popup is closed or does not offer the action.
        throw new InvalidOperationException("No button for " + action);
    }

    public List<string> PopupActions()
    {
        List<string> shown = new List<string>();
        // A closed popup gives an empty list without looking at the buttons; otherwise labels come
        // out in button-index order.
        if (!popup.IsOpen()) return shown;
        for (int i = 0; i < popup.buttons.Length; i++)
            if (popup.buttons[i].gameObject.activeSelf) shown.Add(popup.PopUpButtonsList[i].buttonLabel);
        return shown;
    }

    /// <summary>Waits until the actor's line is typed out and returns it, cursor left out.</summary>
    public string WaitForLine(Actor actor, int maxFrames = 1200)
    {
        string last = null;
        int still = 0;
        EngineHost.RunUntil(() =>
        {
            string now = actor.speechTextUI.text.Replace(actor.flashingCursor, "").Trim();
            // The count restarts on empty or changed text, so while letters are still being typed
            // it stays at zero. Removing "_" and trimming makes both cursor phases read the same,
            // so the flashing does not reset it. The wait ends once the text has held for 41
            // frames in a row.
            still = now != "" && now == last ? still + 1 : 0;
            last = now;
            return still > 40;
        }, maxFrames);
        // If no steady line appears within maxFrames, this is the text read on the final frame,
        // possibly empty.
        return last;
    }

    /// <summary>Waits for the typed line, prints it and skips it with a click, as the player does.</summary>
    public string SayAndSkip(Actor actor)
    {
        string line = WaitForLine(actor);
        Console.WriteLine(">> " + actor.actorName + " says: " + line);
        // While someone talks, the input script sees leftClickSkipSpeech and skips the speech
        // before any hotspot or walk handling. The point (0, 4) is also above the floor and away
        // from the lamp.
        ClickAt(new Vector2(0, 4));
        EngineHost.RunUntil(() => !actor.TALKING, 600);
        Console.WriteLine(">> (the click ended the line)");
        return line;
    }

    public string Slots()
    {
        // Each of the three slots appears, empty or not, in slot order.
        return string.Join(" | ", inventory.slots.ConvertAll(slot => slot.ToString()));
    }
}

public static class Program
{
    public static void Main()
    {
        ExampleScene s = ExampleScene.Build();
        // The room's name and the player's position are read only after this frame, in which the
        // scripts wake up.
        EngineHost.Step();
        Console.WriteLine(">> Room: " + s.roomManager.ActiveRoom.roomName + ", player at " + (Vector2)s.player.transform.position + ", inventory: " + s.Slots());

        // The same height as the player's start, so the desk blocks the direct line.
        Vector2 spot = new Vector2(3, -3);
        Console.WriteLine(">> Click on the floor at " + spot + ", past the desk");
        s.ClickAt(spot);
        EngineHost.RunUntil(() => !s.player.WALKING, 1200);
        // Picks the first path node within 0.2 of x = 0, where the path passes the desk's centre
        // line.
        VELRALIX_Node beside = WalkableArea.ii.grid.path.Find(node => Mathf.Abs(node.worldPosition.x) < 0.2f);
        Console.WriteLine(">> The player walked " + WalkableArea.ii.grid.path.Count + " nodes, past the desk at " + beside.worldPosition + ", and stands at " + (Vector2)s.player.transform.position);

        Console.WriteLine(">> Click on the lamp");
        // The Vector3 position converts to Vector2 by dropping z; the hit focuses the lamp and
        // reopens the popup.
        s.ClickAt(s.lamp.transform.position);
        Console.WriteLine(">> Hotspot: " + s.hotspots.HotspotText);
        Console.WriteLine(">> Popup '" + s.popup.Title.text + "': " + string.Join(", ", s.PopupActions()));

        Console.WriteLine(">> Click on Examine");
        s.ClickAction(ActorActions.Examine);
        s.SayAndSkip(s.player);
        // The line has ended, but the action may still be running, so the position and facing are
        // printed only after the flag clears.
        EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION, 600);
        Console.WriteLine(">> Player at " + (Vector2)s.player.transform.position + ", facing " + (s.player.FACINGRIGHT ? "right" : "left"));

        Console.WriteLine(">> Click on the lamp, then on Take");
        // Clicking the lamp again focuses it and reopens the popup for the next action.
        s.ClickAt(s.lamp.transform.position);
        Console.WriteLine(">> Popup '" + s.popup.Title.text + "': " + string.Join(", ", s.PopupActions()));
        s.ClickAction(ActorActions.Take);
        s.SayAndSkip(s.player);
        EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION, 600);
        Console.WriteLine(">> Inventory: " + s.Slots());
    }
}
