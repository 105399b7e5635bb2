/*
 * Covers moving between rooms, room load events, the registry of names, the cutscene camera, the
 * map-bounded camera and the close-up text flip. Extra rooms come from ScriptTests.Hall, a room at
 * x 40 with a 20 by 10 sprite, and doors come from Door. Most tests step once after setup so
 * components start, then call room manager or camera methods directly and read back positions,
 * sizes and flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using Xunit;

public class RoomTests
{
    /// <summary>
    /// A door at height -1 whose sweet spot is two units below it, so a player placed at the door
    /// ends up at y -3.
    /// </summary>
    static Exit Door(Room room, string name, float x)
    {
        Exit exit = ScriptTests.Thing<Exit>(name, x, -1, room.transform);
        exit.GetComponent<InteractiveObject>().sweetSpotCoordinates = new Vector2(0, -2);
        return exit;
    }

    /// <summary>
    /// One event that hides the given object, used as a visible sign that a list of events ran.
    /// </summary>
    static List<GameEvent> Hide(GameObject go) => new List<GameEvent> { new GameObjectVisibility { gameObject = go } };

    [Fact]
    public void ExitFadesToTheTargetRoomAndPlacesThePlayerAtTheTargetDoor()
    {
        ExampleScene s = ExampleScene.Build();
        Room hall = ScriptTests.Hall();
        ParticleSystem officeDust = s.room.gameObject.AddComponent<ParticleSystem>(), hallDust = hall.gameObject.AddComponent<ParticleSystem>();
        Exit officeDoor = Door(s.room, "OfficeDoor", -8), hallDoor = Door(hall, "HallDoor", 48);
        officeDoor.targetExit = hallDoor;
        GameObject entered = ExampleScene.New("Entered");
        hallDoor.onEntryEvents = Hide(entered);
        EngineHost.Step();
        // The hall's dust is stopped so the test can see that entering the hall starts it again.
        hallDust.Stop();

        s.ClickAt(officeDoor.transform.position);
        s.ClickAction(ActorActions.Exit);
        Image fade = VELRALIX_CameraEffects.ii.fadeImage;
        bool switchedInTheDark = false;
        // The flag records whether, on any frame within 2000, the hall was already active while
        // the fade was nearly opaque, meaning the switch happened in the dark.
        Assert.True(EngineHost.RunUntil(() => { switchedInTheDark |= s.roomManager.ActiveRoom == hall && fade.color.a > 0.95f; return !s.state.PERFORMING_ACTION; }, 2000));

        Assert.True(switchedInTheDark && !fade.enabled);
        // The camera moves to the hall's own position, (40, 0).
        Assert.Equal(new Vector3(40, 0, 0), s.mainCamera.transform.position);
        Assert.Same(hall.GetComponentInChildren<VELRALIX_Grid>(), WalkableArea.ii.grid);
        // The player stands at the hall door's sweet spot: x 48, and -1 plus -2 gives y -3.
        Assert.Equal(new Vector3(48, -3, 0), s.player.transform.position);
        Assert.True(!officeDust.isPlaying && hallDust.isPlaying);
        Assert.False(entered.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StartAndReentryRunLoadEventsAndOnceEventsOnce()
    {
        ExampleScene s = ExampleScene.Build();
        GameObject each = ExampleScene.New("Each"), once = ExampleScene.New("Once");
        s.room.OnLoadEvents = Hide(each);
        s.room.OnLoadEventsOnce = Hide(once);
        // Three frames let the start run both event lists once.
        EngineHost.Step(3);
        Assert.False(each.activeSelf || once.activeSelf);

        each.SetActive(true);
        once.SetActive(true);
        // Making the same room active again reruns OnLoadEvents but not OnLoadEventsOnce, so only
        // Each is hidden again.
        s.roomManager.StartCoroutine(new SetActiveRoom { room = s.room }.IExecute());
        EngineHost.Step(3);
        Assert.False(each.activeSelf);
        Assert.True(once.activeSelf);
    }

    [Fact]
    public void MoveActorPlacesAndReListsAndRelativeCoordinatesSpanTheImage()
    {
        ExampleScene s = ExampleScene.Build();
        Room hall = ScriptTests.Hall();
        hall.DisableMovement = true;
        Exit hallDoor = Door(hall, "HallDoor", 48);
        EngineHost.Step();
        s.roomManager.ActiveRoom = hall;
        s.roomManager.MoveActorToActiveRoom(s.player, hallDoor, new Vector2(1, 0));
        // Moving twice must not list the player twice in the hall, and the player is taken off the
        // office list.
        s.roomManager.MoveActorToActiveRoom(s.player, hallDoor, new Vector2(1, 0));
        // The (1, 0) offset is added to the door's sweet spot, giving x 49.
        Assert.Equal(new Vector3(49, -3, 0), s.player.transform.position);
        Assert.Single(hall.ActorsInRoom);
        Assert.DoesNotContain(s.player, s.room.ActorsInRoom);
        // A room with movement disabled hides the player's body.
        Assert.False(s.player.bodySpriteRenderer.enabled);

        // With no exit, the player keeps its position.
        s.roomManager.MoveActorToActiveRoom(s.player, null, Vector2.zero);
        Assert.Equal(new Vector3(49, -3, 0), s.player.transform.position);
        // The hall spans x 30 to 50 and y -5 to 5, so 0.25 across gives 30 + 0.25 × 20 = 35, and 1
        // up gives -5 + 10 = 5.
        Assert.Equal(new Vector2(35, 5), s.roomManager.GetRelativeCoordinates(hall, 0.25f, 1));
    }

    [Fact]
    public void ResetKeepsTheWalkableAreaAndRenamesKeepOneEntryPerObject()
    {
        ExampleScene s = ExampleScene.Build();
        Room hall = ScriptTests.Hall();
        EngineHost.Step();
        hall.gameObject.name = "Lobby";
        // Reset after the rename must not add a second walkable grid, and the old name Hall is not
        // registered.
        hall.Reset();
        Assert.Single(hall.GetComponentsInChildren<VELRALIX_Grid>());
        Assert.False(s.defaults.Rooms.ContainsKey("Hall"));
        s.room.UpdateDefaults("Lobby");
        Assert.Equal(new[] { "Lobby" }, s.defaults.Rooms.Keys);
        Assert.Same(s.room, s.defaults.Rooms["Lobby"]);

        InteractiveObject vase = ScriptTests.Thing<InteractiveObject>("Vase", 0);
        // Registering under a new name drops the old key, and a second object that takes the name
        // b replaces the first one.
        s.lamp.UpdateDefaults("a");
        s.lamp.UpdateDefaults("b");
        vase.UpdateDefaults("b");
        Assert.Equal(new[] { "b" }, s.defaults.interactiveObjects.Keys);
        Assert.Same(vase, s.defaults.interactiveObjects["b"]);

        s.player.UpdateDefaults("Hero");
        s.player.UpdateDefaults("Boss");
        Assert.Equal(new[] { "Boss" }, s.defaults.DialoggerActors.Keys);
    }

    [Fact]
    public void OnlyTheOwnerClosesTheCutsceneCameraAndZoomsStopAtTheirLimits()
    {
        ExampleScene s = ExampleScene.Build();
        EngineHost.Step();
        CutsceneCamera c = CutsceneCamera.ii;
        object a = "a", b = "b";
        c.Enable(a);
        c.Enable(b);
        // Only the caller that enabled the camera first can disable it; b's attempt is refused
        // with a log line naming a.
        c.Disable(b);
        Assert.True(c.cam.enabled);
        Assert.Contains(EngineHost.Log, l => l.Contains("only a has permission"));
        c.Disable(a);
        Assert.False(c.cam.enabled);

        float Run(IEnumerator zoom, int frames) { c.StartCoroutine(zoom); EngineHost.Step(frames); return c.cam.orthographicSize; }
        // Zooming in stops near 0.1 and zooming out stops at 5, however many frames run.
        Assert.InRange(Run(c.Zoom(1), 600), 0.08f, 0.1f);
        Assert.InRange(Run(c.Zoom(-1), 600), 5, 5.011f);
        // Zoom with a step of 0.05 over 60 frames halves the size to 2.5.
        Assert.InRange(Run(c.Zoom(0.5f, 0.05f), 60), 2.49f, 2.51f);
        Assert.InRange(Run(c.ZoomOutToDefault(-2), 60), 5, 7);

        c.CloseOn(s.lamp);
        Assert.Equal(s.lamp.transform.position, c.transform.position);
        s.mainCamera.orthographicSize = 3;
        c.AlignWithMainCamera();
        Assert.Equal(s.mainCamera.transform.position, c.transform.position);
        Assert.Equal(3, c.cam.orthographicSize);
    }

    [Fact]
    public void CameraBoundClampsToTheMapAndExtentsFollowTheAspect()
    {
        ExampleScene s = ExampleScene.Build();
        Camera cam = ExampleScene.New("Cam", new Vector3(10, -10, -10)).AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 8;
        Camera_Bound bound = cam.gameObject.AddComponent<Camera_Bound>();
        bound.mapX = 20;
        bound.mapY = 10;
        EngineHost.Step();
        // A map 10 high caps the orthographic size at half its height, 5.
        Assert.Equal(5, cam.orthographicSize);
        // With a 16:9 aspect the half width is 8.889, so a 20-wide map centred on the origin
        // allows x up to 10 - 8.889 = 1.111; y is pinned at 0 because the view is as tall as the
        // map.
        Assert.Equal(new Vector3(1.111f, 0, -10), cam.transform.position);
        Assert.Equal(17.778, cam.BoundsMax().x - cam.BoundsMin().x, 3);
        Assert.Equal(-5, cam.BoundsMin().y);

        cam.orthographicSize = 0.01f;
        EngineHost.Step();
        // The size is held at no less than 0.1.
        Assert.Equal(0.1f, cam.orthographicSize);
        cam.orthographic = false;
        // Extents are zero for a perspective camera.
        Assert.Equal(Vector2.zero, cam.Extents());
    }

    [Fact]
    public void CloseUpTextFlipsForALeftFacingActorAndBack()
    {
        EngineHost.Reset();
        VELRALIX_CloseUpCam closeUp = ExampleScene.New("CloseUp").AddComponent<VELRALIX_CloseUpCam>();
        RectTransform text = (closeUp.closeUpText = ExampleScene.NewText("CloseUpText")).rectTransform;
        text.anchoredPosition = new Vector2(50, 0);
        EngineHost.Step();
        closeUp.Flip(false);
        // Flipping for a left-facing actor right-aligns the text, mirrors its x scale and moves it
        // to the opposite side.
        Assert.Equal((TextAnchor.MiddleRight, -1f, new Vector2(-50, 0)), (closeUp.closeUpText.alignment, text.localScale.x, text.anchoredPosition));
        closeUp.Flip(true);
        // Back right, the text takes the alignment it had again.
        Assert.Equal((default(TextAnchor), 1f, new Vector2(50, 0)), (closeUp.closeUpText.alignment, text.localScale.x, text.anchoredPosition));
    }
}
