using Vexe.Runtime.Types;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace VELRALIX
{

	public class ActionsPopup : BetterBehaviour
	{
		public Canvas canvas;

		public Text Title;
		public Button[] buttons;

		private bool isOpen = false;

		// Singleton
		[Hide]
		public static ActionsPopup ii { get; private set; }
	
		private void Awake()
		{
			if (ii  != null && ii  != this)
			{
				Destroy (this.gameObject);
				return;
			}
			ii  = this;
		}

		/// <summary>
		/// Entry i describes the i-th shown action and its button.
		/// </summary>
		public class PopUpButtons{
			public int buttonIndex;
			public Button buttonObject;
			public string buttonLabel;
			public VELRALIX_Defaults.UISpriteAnimations Sprites;
			public ActorActions buttonAction;     

		}

		public List<PopUpButtons> PopUpButtonsList;

		/// <summary>
		/// Starts hidden, so the canvas appears only through Show.
		/// </summary>
		private void Start()
		{
			Hide ();
		}

		public void Show()
		{
			// Stop the player walking if options are shown
			if(VELRALIX_Player.ii.WALKING) VELRALIX_Player.ii.StopWalking();

			// Select the buttons to show from the object
			GetButtonsToShow();	

			// Places the popup at the cursor in world space but keeps its own z.
			Vector3 cursorPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			Vector3 pos = new Vector3(cursorPos.x, cursorPos.y, transform.position.z);

			Vector2 roomCenter = RoomManager.ii.ActiveRoom.transform.position;
			Vector2 roomExtents = RoomManager.ii.ActiveRoom.Image.bounds.extents;
			// The margin is one fifteenth of the room image size, and the vertical checks use
			// twice that. A 30 by 15 room gives 2 by 1, so the popup drops by 2 when within 2 of
			// the top edge.
			Vector2 roomClamp = RoomManager.ii.ActiveRoom.Image.bounds.size/15; 


			Vector2 PopUpOffset; PopUpOffset = new Vector2();
			// Offset

			if (pos.x + roomClamp.x > roomCenter.x + roomExtents.x) {
				PopUpOffset.x = -roomClamp.x;
			}

			// Each axis takes at most one offset. If both edges are within reach, the later check
			// wins.
			if (pos.x - roomClamp.x < roomCenter.x - roomExtents.x) {
				PopUpOffset.x = +roomClamp.x;
			} 

			if (pos.y + roomClamp.y*2 > roomCenter.y + roomExtents.y) {
				PopUpOffset.y = -roomClamp.y*2;
			} 

			if (pos.y - roomClamp.y*2 < roomCenter.y - roomExtents.y) {
				PopUpOffset.y = roomClamp.y*2;
			} 

			pos += (Vector3)PopUpOffset;

			transform.position = pos;
			isOpen = true;

			RenameTitle ();
			canvas.enabled = true;
		}

		// Hides this panel (turns off the canvas)
		public void Hide()
		{
			for(int i=0; i < buttons.Length; i++)
			{
				if(buttons[i].isActiveAndEnabled){
					buttons[i].gameObject.SetActive(false);
				}
			}

			canvas.enabled = false;
			isOpen = false;
		}

		/// <summary>
		/// Changes the title to the focusedObject value
		/// </summary>
		public void RenameTitle()
		{
			Title.text = VELRALIX_Player.ii.FocusedObject.Name;
		}

		/// <summary>
		/// Determines whether this object is opened.
		/// </summary>
		/// <returns><c>true</c> if this instance is open; otherwise, <c>false</c>.</returns>
		public bool IsOpen()
		{
			return isOpen;
		}

		/// <summary>
		/// Selects the buttons to show depending of the actorActions list of the active baseObject
		/// </summary>
		void GetButtonsToShow()
		{
			// Show buttons depending of the allowed actions of BaseObject
			int actionCount = VELRALIX_Player.ii.FocusedObject.allowedActions.Count;

			// buttons and PopUpButtonsList need at least as many entries as allowedActions, or
			// indexing throws. Buttons past the count stay as Hide left them.
			for(int i=0; i < actionCount; i++)
			{
				buttons[i].gameObject.SetActive(true);

				// Get the type of action programmed
				ActorActions actorAction = VELRALIX_Player.ii.FocusedObject.allowedActions[i];
				PopUpButtonsList[i].buttonAction = actorAction;

				// Get the label for that specific action
				PopUpButtonsList[i].buttonLabel = actorAction.ToString();

				// Get the sprite corresponding to the label
				PopUpButtonsList[i].Sprites = VELRALIX_Defaults.ii.GetActionUIButtonSprite(actorAction);

				// Put the "idle" sprite of that action
				PopUpButtonsList[i].buttonObject.image.sprite = PopUpButtonsList[i].Sprites.idle;
			}
		}

		/// <summary>
		/// Gets what action was clicked
		/// </summary>
		/// <param name="btn">Button index</param>
		public void GetClickedAction(int btn)
		{
			Actor.SkipNextText(false);

			// Examine and Use hide the popup before acting. The other actions act first and then
			// hide. Unlisted actions only hide.
			ActorActions clickedAction = PopUpButtonsList[btn].buttonAction;

			if(clickedAction == ActorActions.Examine) {
				Hide (); 
				CharacterActions.Examine();
				return;
			}

			if(clickedAction == ActorActions.Use) {
				Hide (); 
				CharacterActions.Use();
				return;
			}

			if(clickedAction == ActorActions.Open) {
				CharacterActions.OpenClose();
				Hide (); 
				return;
			}

			if(clickedAction == ActorActions.Talk) {
				CharacterActions.Talk ();
				Hide (); 
				return;
			}

			if(clickedAction == ActorActions.Exit) {
				CharacterActions.Exit();
				Hide (); 
				return;
			}

			if(clickedAction == ActorActions.Take) {
				CharacterActions.Take();
				Hide (); 
				return;
			}

			if(clickedAction == ActorActions.Combine) {
				CharacterActions.Combine();
				Hide (); 
				return;
			}

			Hide (); 
		}

		/// <summary>
		/// StopAllCoroutines cancels any other button's hover loop, so only one animates at a time.
		/// </summary>
		public void OnButtonEnter(int btn)
		{
			StopAllCoroutines ();
			StartCoroutine (IAnimateButton(btn));
		}

		/// <summary>
		/// Restores idle. A click instead leaves the clicked sprite showing.
		/// </summary>
		public void OnButtonExit(int btn)
		{
			StopAllCoroutines ();
			PopUpButtonsList[btn].buttonObject.image.sprite = PopUpButtonsList[btn].Sprites.idle;
		}

		public void OnButtonClicked(int btn)
		{
			StopAllCoroutines ();
			PopUpButtonsList[btn].buttonObject.image.sprite = PopUpButtonsList[btn].Sprites.clicked;
		}

		/// <summary>
		/// Alternates frame1 and idle every second until an exit, click or another enter stops it.
		/// </summary>
		IEnumerator IAnimateButton(int btn)
		{
			while (true) {
				PopUpButtonsList[btn].buttonObject.image.sprite = PopUpButtonsList[btn].Sprites.frame1;
				yield return new WaitForSeconds (1f);
				PopUpButtonsList[btn].buttonObject.image.sprite = PopUpButtonsList[btn].Sprites.idle;
				yield return new WaitForSeconds (1f);
			}
		}
	}
}
