/*
 * Moves the player horizontally each frame and, in keyboard input mode, raycasts for walls and
 * hotspots. Update runs the keyboard checks first and then translates by movement × movementSpeed
 * × deltaTime, so a wall hit zeroes movement before that frame's step. movement is set from
 * outside through SetMovement. Flip mirrors the player and the speech parent by negating x scale
 * and tells the close-up camera the new facing. Hotspot hits set the player's focused object and
 * ONHOSTSPOT and refresh the hotspot GUI; misses clear all three.
 */
using UnityEngine;
using VELRALIX;
using Vexe.Runtime.Types;

public class VELRALIX_PlayerMovement : MonoBehaviour
{
    public GameObject player;
    public float movementSpeed;
    public BoxCollider2D boxCollider;
    public VELRALIX_CloseUpCam playerCloseUpCam;
    public GameObject playerSpeechParent;


    private float movement = 0.0f;
    private Vector2 velocity;
    private Vector3 flipScale;

    private static VELRALIX_PlayerMovement _ii = null;
    // singleton. can be accessed using VELRALIX_PlayerMovement.ii
    public static VELRALIX_PlayerMovement ii
    {
        get
        {
            if (_ii == null)
            {
                _ii = (VELRALIX_PlayerMovement)GameObject.FindObjectOfType(typeof(VELRALIX_PlayerMovement));
            }
            return _ii;
        }
    }


    void Update()
    {
        // Checking for any hotspots
        switch (Controls.ii.inputType)
        {
            case InputType.Keyboard:
                checkKeyboardCollisions();
                break;
            case InputType.Mouse:
                //Mouse movement handled by ClickableAreaColliderScript
                break;
            case InputType.KeyboardAndMouse:
                break;
        }
        handleMovement();
    }

    private void handleMovement()
    {
        // Only x moves. Example: movement 1, speed 3, deltaTime 0.02 gives 0.06 units.
        velocity = new Vector2(movement * movementSpeed, 0f);
        player.transform.Translate(new Vector3(velocity.x, velocity.y, 0) * Time.deltaTime);
    }

    public void Flip()
    {
        // Switch the way the player is labelled as facing.
        VELRALIX_Player.ii.FACINGRIGHT = !VELRALIX_Player.ii.FACINGRIGHT;

        // Multiply the player's x local scale by -1.
        flipScale = player.transform.localScale;
        flipScale.x *= -1;
        player.transform.localScale = flipScale;
        // The speech parent receives the player's scale vector itself, so both end up with
        // identical scale.
        playerSpeechParent.transform.localScale = flipScale;

        // Flip Closeup camera
        playerCloseUpCam.Flip(VELRALIX_Player.ii.FACINGRIGHT);
    }

    private void checkKeyboardCollisions()
    {
        RaycastHit2D wallCollider;
        // The wall ray starts half the box height above the pivot and reaches one box width in the
        // facing direction.
        var upperRay = player.transform.position + (new Vector3(0, boxCollider.size.y / 2, 0));
        Debug.DrawRay(upperRay, Vector3.right * getDirection() * boxCollider.size.x, Color.white);
        wallCollider = Physics2D.Raycast(upperRay, Vector2.right * getDirection(), boxCollider.size.x, VELRALIX_Defaults.ii.wallLayer);
        if (wallCollider)
        {
            VELRALIX_Player.ii.COLLIDING = true;
            // Once zeroed, movement stays 0 until SetMovement is called again.
            movement = 0f;
        }
        else
        {
            VELRALIX_Player.ii.COLLIDING = false;
        }

        RaycastHit2D hotspotCollider;
        var lowerRay = player.transform.position;
        Debug.DrawRay(lowerRay, Vector3.up * boxCollider.size.y, Color.red);
        // Casts upward from the pivot for the box height. Only the first hit on InteractiveLayer
        // becomes the focused object.
        hotspotCollider = Physics2D.Raycast(lowerRay, Vector3.up, boxCollider.size.y, VELRALIX_Defaults.ii.InteractiveLayer);
        if (hotspotCollider)
        {
            // Assigned the object the player collided against.
            VELRALIX_Player.ii.FocusedObject = hotspotCollider.collider.gameObject.GetComponent<InteractiveObject>();
            VELRALIX_HotSpotsGUI.ii.UpdateText(hotspotCollider.collider.gameObject.GetComponent<InteractiveObject>());
            VELRALIX_Player.ii.ONHOSTSPOT = true;
        }
        else
        {
            VELRALIX_Player.ii.FocusedObject = null;
            // Clear Player choice text            
            VELRALIX_HotSpotsGUI.ii.ClearText();
            VELRALIX_Player.ii.ONHOSTSPOT = false;
        }
    }

    private int getDirection()
    {
        if (VELRALIX_Player.ii.FACINGRIGHT)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    public void SetMovement(float value)
    {
        movement = value;
    }
}
