/*
 * Drives Openable doors and containers, and the item that unlocks them, through clicks, popup
 * actions and direct calls, checking the lines spoken, the state changes and the player's walks.
 * Each test builds its scene, places hotspots with Add and steps once so the scene picks them up.
 * It then alternates actions with SayAndSkip or RunUntil, so the player's line or the running
 * action has finished before the next assertion.
 */
using System.Collections.Generic;
using UnityEngine;
using VELRALIX;
using Xunit;

public class OpenableTests
{
    /// <summary>
    /// Places a hotspot with module T in the office room; the sweet spot (0, -2) puts the player's
    /// standing point two units below the object.
    /// </summary>
    static T Add<T>(ExampleScene s, string name, float x, float y) where T : Component
    {
        T t = ScriptTests.Thing<T>(name, x, y, s.room.transform);
        t.GetComponent<InteractiveObject>().sweetSpotCoordinates = new Vector2(0, -2);
        return t;
    }

    [Fact]
    public void ClickingOpenOpensTheCupboardThenClosesIt()
    {
        ExampleScene s = ExampleScene.Build();
        // The placeholder is replaced by the cupboard's state in the after-action line, so each
        // pass can read back which state was reached.
        s.defaults.OpenableState = "$state";
        Openable cupboard = Add<Openable>(s, "Cupboard", -3, -1);
        cupboard.State = OpenableStates.Closed;
        cupboard.afterActionEvents = new List<GameEvent> { new PlayerSay { message = "It is $state now." } };
        EngineHost.Step();

        // The same Open action first opens the cupboard from Closed, then closes it again.
        foreach (string state in new[] { "Open", "Closed" })
        {
            s.ClickAt(cupboard.transform.position);
            Assert.Contains("Open", s.PopupActions());
            s.ClickAction(ActorActions.Open);
            Assert.Equal("It is " + state + " now.", s.SayAndSkip(s.player));
            // The state is checked only once the action has finished, since the line is said
            // before the action ends.
            Assert.True(EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION));
            Assert.Equal(state, cupboard.State.ToString());
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ALockedDoorSaysTheLockedLineUntilUnlockedWithItsEventsAndOffersExitOnlyOpen()
    {
        ExampleScene s = ExampleScene.Build();
        Openable door = Add<Openable>(s, "Door", -3, -1);
        door.State = OpenableStates.Locked;
        door.beforeUnlockingEvents.Add(new PlayerSay { message = "Click." });
        door.afterUnlockingEvents.Add(new PlayerSay { message = "Creak." });
        door.gameObject.AddComponent<Lockable>();
        door.gameObject.AddComponent<Exit>();
        InteractiveObject io = door.GetComponent<InteractiveObject>();
        // Reset runs again after Lockable and Exit are added so the allowed actions reflect them;
        // while the door is locked, only Open is offered.
        io.Reset();
        Assert.Equal(new[] { ActorActions.Open }, io.allowedActions);
        EngineHost.Step();

        s.ClickAt(door.transform.position);
        s.ClickAction(ActorActions.Open);
        // Opening a locked door only says the locked line and leaves the state unchanged.
        Assert.Equal("It's locked.", s.SayAndSkip(s.player));
        Assert.Equal(OpenableStates.Locked, door.State);

        Unlock unlock = new Unlock { baseObject = io };
        // Unlock runs as a coroutine directly, not through a click; its before events run while
        // the door is still Locked and its after events once it is Closed.
        CutsceneController.ii.StartCoroutine(unlock.IExecute());
        Assert.Equal("Click.", s.WaitForLine(s.player));
        Assert.Equal(OpenableStates.Locked, door.State);
        s.SayAndSkip(s.player);
        Assert.Equal("Creak.", s.SayAndSkip(s.player));
        Assert.Equal(OpenableStates.Closed, door.State);
        Assert.True(EngineHost.RunUntil(() => unlock.isDone));

        door.State = OpenableStates.Open;
        // Once the door is open, Reset adds Exit to the allowed actions.
        io.Reset();
        Assert.Contains(ActorActions.Exit, io.allowedActions);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheOldContainerWalksOverSaysItsLinesUnlocksOpensAndGivesUpItsItems()
    {
        ExampleScene s = ExampleScene.Build();
        // The container's empty line and the prefix for listing its items, both read back later.
        s.defaults.ContainerDefaults = new[] { "It's empty." };
        s.defaults.ContainerAutoItemText = new[] { "Inside:" };
        VELRALIX_OpenableContainer chest = Add<VELRALIX_OpenableContainer>(s, "Chest", 4, -2);
        chest.gameObject.AddComponent<Examinable>().examineText = new[] { "An old chest." };
        chest.state = VELRALIX_Openable.DoorStates.Locked;
        // movePlayerBeforeOpen makes the locked attempt walk the player to the chest first,
        // checked by the 0.3 distance; AutoExamineItems makes Examine list the contents once the
        // chest is open.
        chest.movePlayerBeforeOpen = chest.AutoExamineItems = true;
        chest.closedText = "Shut.";
        foreach (string name in new[] { "Key", "Coin" })
            chest.Items.Add(Add<VELRALIX_Item>(s, name, 0, 0));
        EngineHost.Step();
        s.player.FocusedObject = chest.GetComponent<InteractiveObject>();

        chest.Examine();
        Assert.Equal("An old chest.", s.SayAndSkip(s.player));
        chest.OpenClose();
        Assert.Equal("It's locked.", s.SayAndSkip(s.player));
        Assert.True(ScriptTests.Distance(s.player.transform.position, chest.transform.position) < 0.3f);
        chest.Unlock();
        Assert.Equal("Unlocked.", s.SayAndSkip(s.player));
        // A second Unlock on a chest that is no longer locked says the not-locked line instead.
        chest.Unlock();
        Assert.Equal("It's not locked", s.SayAndSkip(s.player));
        // Taking from a closed chest only says closedText.
        chest.TakeItem();
        Assert.Equal("Shut.", s.SayAndSkip(s.player));
        chest.OpenClose();
        Assert.True(EngineHost.RunUntil(() => !s.state.CUTSCENE));
        Assert.Equal(VELRALIX_Openable.DoorStates.Open, chest.state);
        chest.Examine();
        Assert.Equal("Inside: Key and Coin.", s.SayAndSkip(s.player));
        // Items are taken from the front: after the first take Coin is at index 0, the next take
        // removes Coin, and the one after finds the list empty.
        chest.TakeItem();
        Assert.Equal("Coin", chest.Items[0].getName());
        chest.TakeItem();
        chest.TakeItem();
        Assert.Equal("It's empty.", s.SayAndSkip(s.player));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheOldItemUnlocksItsTargetSaysTheUnusableLineElsewhereAndIsTakenAfterAWalk()
    {
        ExampleScene s = ExampleScene.Build();
        Openable door = Add<Openable>(s, "Door", -3, -1);
        door.State = OpenableStates.Locked;
        door.gameObject.AddComponent<Lockable>();
        VELRALIX_Item key = Add<VELRALIX_Item>(s, "Key", -8, -2);
        // The old VELRALIX_Item and the newer Item share one GameObject; the inventory holds the
        // Item while the combine goes through VELRALIX_Item.
        key.gameObject.AddComponent<Item>();
        key.ItemsToCombine.Add(new VELRALIX_Item.TargetItems { TargetObject = door.GetComponent<InteractiveObject>(), combineMethod = VELRALIX_Item.ItemCombinations.Unlock });
        key.destroyAfterCombine = true;
        EngineHost.Step();
        s.inventory.AddItem(key.GetComponent<Item>());

        s.inventory.SelectSlot(0);
        s.player.FocusedObject = s.lamp;
        key.combine();
        // Combining with an object that is not a target says the failure line and clears the
        // selection, so the slot is selected again before the second try.
        Assert.Equal("That doesn't work.", s.SayAndSkip(s.player));
        Assert.Null(s.player.SelectedInventoryObject);
        s.inventory.SelectSlot(0);
        s.player.FocusedObject = door.GetComponent<InteractiveObject>();
        key.combine();
        Assert.True(EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION));
        Assert.Equal(OpenableStates.Closed, door.State);
        // destroyAfterCombine empties the inventory slot once the unlock has run.
        Assert.True(s.inventory.slots[0].isEmpty());

        key.Take(s.player);
        Assert.Equal("BEFORE TAKE ANIMATION GOES HERE", s.SayAndSkip(s.player));
        Assert.True(ScriptTests.Distance(s.player.transform.position, key.transform.position) < 0.3f);
        Assert.Equal("AFTER TAKE ANIMATION GOES HERE", s.SayAndSkip(s.player));
        Assert.True(key.IsInInventory());
        // After the take the key is moved to (100, 100, 0) and the cutscene flag is cleared.
        Assert.Equal(new Vector3(100, 100, 0), key.transform.position);
        Assert.False(s.state.CUTSCENE);
        Assert.Empty(EngineHost.Exceptions);
    }
}
