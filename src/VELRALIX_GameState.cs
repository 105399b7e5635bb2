using System.Collections;
using UnityEngine;
using VELRALIX;
using Vexe.Runtime.Types;

/// <summary>
/// Global state flags that other scripts set and read directly. Only PAUSED is reset here, on
/// Awake.
/// </summary>
public class VELRALIX_GameState : BaseBehaviour {

    public bool PAUSED;
    public bool SOMEONETALKING; //Check if player or actors are talking
    public bool CUTSCENE;
    public bool BUSY; //actions that require special focus ie: Using an item on an Inventory selected object
    public bool DIALOG; //Non skippable speech is happening
    public bool DIALOG_CHOICE_GUI_OPEN;
    public bool INVENTORY_ITEM_SELECTED;
    public bool INVENTORY_MOUSE_EVENT; //Mouse is currenty on the inventory
    public bool PHABLET_OPEN;
    public bool DATALOG_READER_OPEN;
    public bool PERFORMING_ACTION;

    public Actor CurrentCustormer;
    public NPC_Spawneer.Customer CurrentCustormerNPCSpawn;

    private static VELRALIX_GameState _ii = null;
    // Singleton
    public static VELRALIX_GameState ii {
        get {
            if (_ii == null) {
                _ii = (VELRALIX_GameState)GameObject.FindObjectOfType(typeof(VELRALIX_GameState));
            }
            return _ii;
        }
    }

    private void Awake() {
        PAUSED = false;
    }

    /// <summary>
    /// The coroutine runs on this component, so it stops when this object is disabled or destroyed,
    /// not when the caller is.
    /// </summary>
    public void StartChildCoroutine(IEnumerator coroutineMethod) {
        StartCoroutine(coroutineMethod);
    }
}
