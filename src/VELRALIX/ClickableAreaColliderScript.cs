using UnityEngine;

namespace VELRALIX
{
    /// <summary>
    /// The player's input, read every frame. A left click skips the speech in progress (Controls.leftClickSkipSpeech),
    /// focuses a hotspot and opens the actions popup, or walks the player to a point of the active room's walkable
    /// area; a right click runs Controls.RightClickAction on the hotspot. With Keyboard input the horizontal axis
    /// moves the player instead and the hotspot keys run their actions on the focused object.
    /// </summary>
    public class ClickableAreaColliderScript : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetMouseButtonDown(0) && VELRALIX_GameState.ii.SOMEONETALKING && Controls.ii.leftClickSkipSpeech)
            {
                Actor.SkipNextText(true);
                return;
            }

            if (Controls.ii.inputType == InputType.Keyboard)
            {
                HandleKeyboard();
            }
            else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                HandleClick(Input.GetMouseButtonDown(1));
            }
        }

        void HandleClick(bool rightClick)
        {
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hotspot = Physics2D.Raycast(worldPoint, Vector2.zero, Mathf.Infinity, VELRALIX_Defaults.ii.InteractiveLayer);

            if (hotspot)
            {
                InteractiveObject obj = hotspot.collider.gameObject.GetComponent<InteractiveObject>();
                VELRALIX_Player.ii.FocusedObject = obj;
                VELRALIX_HotSpotsGUI.ii.UpdateText(obj);
                if (rightClick)
                {
                    RunAction(Controls.ii.RightClickAction);
                }
                else
                {
                    ActionsPopup.ii.Hide();
                    ActionsPopup.ii.Show();
                }
                return;
            }

            // Walking waits while the game is busy (a speech with stopMovementWhenTalking, for example).
            VELRALIX_Grid grid = RoomManager.ii.ActiveRoom.FindWalkableArea();
            if (!rightClick && grid != null && !VELRALIX_GameState.ii.BUSY && grid.GetComponent<PolygonCollider2D>().OverlapPoint(worldPoint))
            {
                StartCoroutine(VELRALIX_Player.ii.MoveTo(worldPoint, VELRALIX_PlayerMovement.ii.movementSpeed));
            }
        }

        void HandleKeyboard()
        {
            float axis = VELRALIX_GameState.ii.BUSY ? 0f : Input.GetAxis("Horizontal");
            VELRALIX_PlayerMovement.ii.SetMovement(axis);
            // The player faces the way it moves, so the wall ray looks ahead.
            if ((axis > 0f && !VELRALIX_Player.ii.FACINGRIGHT) || (axis < 0f && VELRALIX_Player.ii.FACINGRIGHT))
            {
                VELRALIX_PlayerMovement.ii.Flip();
            }

            if (VELRALIX_Player.ii.FocusedObject == null)
                return;

            VELRALIX_HotSpotsGUI keys = VELRALIX_HotSpotsGUI.ii;
            if (Input.GetKeyDown(keys.UseKey)) CharacterActions.Use();
            else if (Input.GetKeyDown(keys.TakeKey)) CharacterActions.Take();
            else if (Input.GetKeyDown(keys.LookKey)) CharacterActions.Examine();
            else if (Input.GetKeyDown(keys.OpenKey)) CharacterActions.OpenClose();
        }

        static void RunAction(ActorActions action)
        {
            switch (action)
            {
                case ActorActions.Examine:
                    CharacterActions.Examine();
                    break;
                case ActorActions.Use:
                    CharacterActions.Use();
                    break;
                case ActorActions.Open:
                    CharacterActions.OpenClose();
                    break;
                case ActorActions.Take:
                    CharacterActions.Take();
                    break;
                case ActorActions.Talk:
                    CharacterActions.Talk();
                    break;
                case ActorActions.Exit:
                    CharacterActions.Exit();
                    break;
                case ActorActions.Combine:
                    CharacterActions.Combine();
                    break;
            }
        }
    }
}
