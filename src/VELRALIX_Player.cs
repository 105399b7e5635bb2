/*
 * The player actor singleton. It adds the focused interactive object and the selected inventory
 * item to Actor's state, and keeps sprite draw order tied to vertical position. ExecuteInEditMode
 * makes Update sort sprites while editing the scene too. Awake clears the hotspot and talking
 * flags.
 */
using UnityEngine;
using VELRALIX;
using Vexe.Runtime.Types;

[ExecuteInEditMode,DefineCategory("Animation", new string[] { })]
public class VELRALIX_Player : Actor {
    [Category("ActorState")]
    public InteractiveObject FocusedObject;
    [Category("ActorState")]
    public Item SelectedInventoryObject;

    private static VELRALIX_Player _ii = null;
    // singleton. can be accessed using VELRALIX_Player.ii
    public static VELRALIX_Player ii {
        get {
            if (_ii == null) {
                _ii = (VELRALIX_Player)GameObject.FindObjectOfType(typeof(VELRALIX_Player));
            }
            return _ii;
        }
    }
	
	void Awake () {
        ONHOSTSPOT = false;
        TALKING = false;
	}

    new void Update() {
        UpdateOrderInLayer();
    }
    private void UpdateOrderInLayer() {
        if (bodySpriteRenderer != null) {
            // Lower y gives a higher order, drawing the player in front. Example: y 2.35 gives
            // -23.5, which the int cast truncates to -23. The head is always one above the body.
            bodySpriteRenderer.sortingOrder = (int)(transform.position.y * -10f); //HACK: 10 units of separation
        }
        if (headSpriteRenderer != null && bodySpriteRenderer != null) {
            headSpriteRenderer.sortingOrder = bodySpriteRenderer.sortingOrder + 1;
        }
    }
}
