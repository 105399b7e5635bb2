/*
 * Checks taking items into the inventory, combining an inventory item with scene objects, and the
 * slot popups. Items are put into slots by clicks or directly through AddItem and AddToInventory,
 * and slot contents are read back through s.Slots(), one "name (name)" or "Empty" per slot.
 * Combine selects slot 0 for combining, focuses the target and runs the combine action directly,
 * waiting for it to end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using Xunit;

public class InventoryTests
{
    static void Combine(ExampleScene s, InteractiveObject target)
    {
        s.inventory.CombineItem(0);
        s.player.FocusedObject = target;
        CharacterActions.Combine();
        Assert.True(EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION, 1200));
    }

    [Fact]
    public void TakeRunsTheTakeEventsAndFillsTheFirstEmptySlotElseSaysItIsFull()
    {
        ExampleScene s = ExampleScene.Build();
        GameObject sign = ExampleScene.New("Sign");
        s.lamp.GetComponent<Item>().onTakeEvents = new List<GameEvent> { new GameObjectVisibility { gameObject = sign } };
        EngineHost.Step();
        for (int i = 0; i < 3; i++) s.inventory.AddItem(ExampleScene.New("Junk" + i).AddComponent<Item>());
        void TakeLamp()
        {
            s.ClickAt(s.lamp.transform.position);
            s.ClickAction(ActorActions.Take);
            s.SayAndSkip(s.player);
            Assert.True(EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION));
        }
        TakeLamp();
        // Full: the lamp stays where it is and can be taken again.
        Assert.Equal("I can't carry any more objects!", s.SayAndSkip(s.player));
        Assert.Equal(new Vector3(6, -1, 0), s.lamp.transform.position);
        Assert.False(s.lamp.GetComponent<Item>().Taken);
        // Freeing slot 1 makes it the first empty slot, so the lamp lands there with its LampIcon
        // sprite, moves to (100, 100) and runs its take event that hides the sign.
        s.inventory.RemoveItemAtIndex(1);
        TakeLamp();

        Assert.Equal("Junk0 (Junk0) | Lamp (Lamp) | Junk2 (Junk2)", s.Slots());
        Assert.Equal("LampIcon", s.inventory.slots[1].itemSpriteGO.GetComponent<Image>().sprite.name);
        Assert.Equal(new Vector3(100, 100, 0), s.lamp.transform.position);
        Assert.False(sign.activeSelf);
        Assert.True(s.lamp.GetComponent<Item>().Taken);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CombineRunsItsEventsDestroysHidesUnhidesOrSaysTheUnusableLine()
    {
        ExampleScene s = ExampleScene.Build();
        InteractiveObject customer = ScriptTests.Thing<InteractiveObject>("Customer", -6, -1), vase = ScriptTests.Thing<InteractiveObject>("Vase", -3, -1);
        customer.allowedActions.Add(ActorActions.Combine);
        GameObject sign = ExampleScene.New("Sign");
        Item lamp = s.lamp.GetComponent<Item>();
        EngineHost.Step();
        lamp.Taken = true;
        lamp.AddToInventory();
        Combine(s, vase);
        Assert.Equal("That doesn't work.", s.SayAndSkip(s.player));
        lamp.unusableSpeech = "Not on a vase.";
        Combine(s, vase);
        Assert.Equal("Not on a vase.", s.SayAndSkip(s.player));
        Assert.Null(s.player.SelectedInventoryObject);

        // With destroy and unhide set to Other, the combine runs its event hiding the sign, and
        // the lamp stays in slot 0.
        Item.TargetItems t = new Item.TargetItems { TargetObject = customer, destroyAfterCombine = Item.DestroyAfterCombine.Other, unHideAfterCombine = Item.UnHideAfterCombine.Other,
            onCombineEvents = new List<GameEvent> { new GameObjectVisibility { gameObject = sign } }, afterCombineEvents = new List<GameEvent>() };
        lamp.ItemsToCombine.Add(t);
        s.inventory.CombineItem(0);
        s.ClickAt(customer.transform.position);
        s.ClickAction(ActorActions.Combine);
        Assert.True(EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION, 1200));
        Assert.False(sign.activeSelf);
        Assert.Null(s.player.SelectedInventoryObject);
        Assert.Equal(ObjectStates.Interactive, customer.State);
        Assert.Equal("Lamp (Lamp) | Empty | Empty", s.Slots());

        // This removes the lamp from the inventory while the customer stays interactive.
        t.destroyAfterCombine = Item.DestroyAfterCombine.This;
        t.unHideAfterCombine = Item.UnHideAfterCombine.None;
        Combine(s, customer);
        Assert.Equal(ObjectStates.Interactive, customer.State);
        Assert.Equal("Empty | Empty | Empty", s.Slots());

        // The lamp is added back since the previous combine removed it.
        lamp.AddToInventory();
        // Both removes the lamp and hides the customer, and Select hides just the listed vase,
        // moving it to the hidden layer.
        t.destroyAfterCombine = Item.DestroyAfterCombine.Both;
        t.hideAfterCombine = Item.HideAfterCombine.Select;
        t.hideItemsAfterCombine = new List<InteractiveObject> { vase };
        Combine(s, customer);
        Assert.Equal(ObjectStates.Hidden, customer.State);
        Assert.Equal(ExampleScene.HiddenLayer, vase.gameObject.layer);
        Assert.Equal("Empty | Empty | Empty", s.Slots());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SlotPopupsOpenOneAtATimeAndExamineWhileTheInventoryHides()
    {
        ExampleScene s = ExampleScene.Build();
        s.lamp.GetComponent<Examinable>().Reset();
        EngineHost.Step();
        s.lamp.GetComponent<Item>().AddToInventory();
        s.lamp.Reset();
        Assert.Equal(new[] { ActorActions.Examine, ActorActions.Combine }, s.lamp.allowedActions);
        Assert.True(s.lamp.combinable);
        s.inventory.AddItem(ExampleScene.New("Junk").AddComponent<Item>());
        Transform slot0 = s.inventory.slots[0].slotGameObject.transform, slot1 = s.inventory.slots[1].slotGameObject.transform;

        // An open slot popup raises its slot to y 40; opening another lowers the first, and
        // opening the same slot again lowers it.
        s.inventory.OpenSlotPopUp(0);
        Assert.Equal(40, slot0.localPosition.y);
        s.inventory.OpenSlotPopUp(1);
        Assert.Equal(0, slot0.localPosition.y);
        Assert.Equal(40, slot1.localPosition.y);
        s.inventory.OpenSlotPopUp(1);
        Assert.Equal(0, slot1.localPosition.y);

        s.inventory.OpenSlotPopUp(0);
        // Examining closes the popup and fades the inventory out within half a second; it fades
        // back in half a second after the action ends.
        s.inventory.ExamineItem(0);
        Assert.False(s.inventory.slots[0].isPopupOpen);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(0, s.inventory.inventoryCanvasGroup.alpha);
        Assert.Equal("A lava lamp. Groovy.", s.SayAndSkip(s.player));
        Assert.True(EngineHost.RunUntil(() => !s.state.PERFORMING_ACTION));
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(1, s.inventory.inventoryCanvasGroup.alpha);
        Assert.Empty(EngineHost.Exceptions);
    }
}
