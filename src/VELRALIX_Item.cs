/*
 * Gives a scene object inventory behaviour: it can be picked up and combined with the object the
 * player has focused. combine searches ItemsToCombine for an entry whose TargetObject is the
 * focused object, applies that entry's method, posts a Combine event and frees the selected slot;
 * with no match the player speaks a fallback line instead. Take runs a coroutine that holds
 * cutscene mode while the actor walks over, then parks the item and marks it held. A sibling
 * InteractiveObject is required, since Awake caches it for names and events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VELRALIX;

public class VELRALIX_Item : MonoBehaviour
{
    public enum ItemCombinations { Unlock, CreateNew, Cutscene, Custom }

    [System.Serializable]
    public class TargetItems
    {
        public InteractiveObject TargetObject;
        public ItemCombinations combineMethod;
        public Cutscene cutscene;
    }

    public List<TargetItems> ItemsToCombine = new List<TargetItems>();

    //Defines whether or not this item is in the player's inventory, initially false.
    [SerializeField]
    private bool inInventory = false;

    [SerializeField]
    private int inventorySlot;

    public Sprite inventorySprite;

    public bool destroyAfterCombine;

    [Tooltip("Check this to use the defaults when trying to combine to a non-combinable object")]
    public bool useRandomUnusableDefaults;

    [Tooltip("Use this to override defaults when using the object in a non-combinable object")]
    public string unusableSpeech;

    InteractiveObject m_IObject;
    private void Awake()
    {
        m_IObject = GetComponent<InteractiveObject>();
    }

    public void combine()
    {
        // Does nothing unless the player has both a focused object and a selected inventory
        // object. Only the first matching entry is applied.
        if (VELRALIX_Player.ii.FocusedObject && VELRALIX_Player.ii.SelectedInventoryObject)
        {
            foreach (TargetItems item in ItemsToCombine)
            {
                if (VELRALIX_Player.ii.FocusedObject == item.TargetObject)
                {
                    GetItemCombination(item);
                    m_IObject.PostEvent(ActorActions.Combine);
                    // The selected slot is read before DeSelectSlot so the same index can still be
                    // removed when destroyAfterCombine is set.
                    int slot = Inventory.ii.GetSelectedSlot();
                    Inventory.ii.DeSelectSlot(slot);
                    if (destroyAfterCombine)
                        Inventory.ii.RemoveItemAtIndex(slot);
                    return;
                }
            }
            // An empty unusableSpeech falls back to the defaults, just as the flag does.
            if (useRandomUnusableDefaults || unusableSpeech == string.Empty)
            {
                VELRALIX_Player.ii.Say(VELRALIX_Defaults.ii.GetUnUsableDefaults());
            }
            else
            {
                VELRALIX_Player.ii.Say(unusableSpeech);
            }
            Inventory.ii.DeSelectSlot(Inventory.ii.GetSelectedSlot());
        }
    }

    void GetItemCombination(TargetItems item)
    {
        switch (item.combineMethod)
        {
            case ItemCombinations.Unlock:
                // Unlock acts only when the focused object has a Lockable. Otherwise the
                // combination still counts and the Combine event is still posted.
                if (VELRALIX_Player.ii.FocusedObject.GetComponent<Lockable>() != null)
                {
                    VELRALIX_Player.ii.FocusedObject.GetComponent<Lockable>().Execute();
                }
                break;
            case ItemCombinations.Cutscene:
                CombineCutscene(item);
                break;
            case ItemCombinations.CreateNew:
                break;
            case ItemCombinations.Custom:
                Combine();
                break;
        }
    }

    public virtual void Combine()
    {

    }
    void CombineCutscene(TargetItems item)
    {
        if (item.cutscene != null)
        {
            Cutscene cutscene = item.cutscene;
            // The cutscene begins only if it has not run yet and its trigger module is Combine;
            // otherwise nothing happens.
            if (!cutscene.HasRunOnce() && cutscene.triggerModule == VELRALIX.Cutscenes.TriggerModulesList.Combine)
            {
                cutscene.Begin();
                return;
            }
        }
        else
            Debug.LogError("There is no Cutscene Module set on this Element");
    }


    //This method can be called upon when we need to know what an item is called.
    public string getFriendlyName()
    {
        return m_IObject.getFriendlyName();
    }

    public string getName()
    {
        return m_IObject.getName();
    }

    //Simply used for checking if the item has been picked up or not.
    public bool IsInInventory()
    {
        return inInventory;
    }

    public int GetInventorySlot()
    {
        // Returns 0 for an item not in the inventory, so a result of 0 alone does not tell slot 0
        // apart from an item that is not held.
        if (!IsInInventory()) return 0;
        else return inventorySlot;
    }

    public void SetInventorySlot(int slot)
    {
        inventorySlot = slot;
    }

    //This method makes this a part of the player's inventory

    public void AddToInventory()
    {
        // Needs a GameObject tagged TemporalTrash. The item is moved to that object's position
        // rather than destroyed or disabled.
        transform.position = GameObject.FindGameObjectWithTag("TemporalTrash").transform.position;
        inInventory = true;
    }

    /// <summary>
    /// Grabs an item. Internal call
    /// </summary>
    public void Take(Actor _actor)
    {
        StartCoroutine(ITake(_actor));
    }

    IEnumerator ITake(Actor actor)
    {
        // CUTSCENE stays true for the whole sequence and is cleared only at the end. Each wait
        // polls every 0.1 seconds until the actor has stopped walking or talking and the game is
        // not BUSY.
        VELRALIX_GameState.ii.CUTSCENE = true;
        while (actor.WALKING || VELRALIX_GameState.ii.BUSY)
        {
            yield return new WaitForSeconds(0.1f);
        }
        StartCoroutine(actor.MoveTo(transform.position, VELRALIX_PlayerMovement.ii.movementSpeed));
        while (actor.WALKING || VELRALIX_GameState.ii.BUSY)
        {
            yield return new WaitForSeconds(0.1f);
        }
        actor.Say("BEFORE TAKE ANIMATION GOES HERE");
        while (actor.TALKING || VELRALIX_GameState.ii.BUSY)
        {
            yield return new WaitForSeconds(0.1f);
        }
        AddToInventory();
        m_IObject.PostEvent(ActorActions.Take);
        actor.Say("AFTER TAKE ANIMATION GOES HERE");
        VELRALIX_GameState.ii.CUTSCENE = false;


    }
}
