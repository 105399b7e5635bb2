/*
 * Makes an interactive object an item that can be taken and then combined. The first execution
 * takes it: it waits until the actor and the game are idle, runs the take events, speaks a line
 * and adds the item to the inventory. Later executions combine the selected inventory item with
 * the player's focused object, using the first matching ItemsToCombine entry.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[Serializable, DefineCategory("Status","Events")]
	public class Item : Actions
	{
		/// <summary>
		/// ICombine applies only the first entry whose TargetObject is the focused object, so a
		/// later entry for the same target is never reached.
		/// </summary>
		public List<TargetItems> ItemsToCombine = new List<TargetItems>();

		[Serializable]
		public class TargetItems
		{
			public InteractiveObject TargetObject;
			[Comment("Events to execute when combined with this object"),Serialize,Show,Display(Seq.Last)]
			public List<GameEvent> onCombineEvents;
			[Comment("Events to execute after combining with this object")]
			public List<GameEvent> afterCombineEvents;
			[Comment("TODO")]
			public DestroyAfterCombine destroyAfterCombine;
			[Comment("Optially hide items after combination. Use Select to use a list ")]
			public HideAfterCombine hideAfterCombine;
			[Comment("Optially unhide items after combination. Use Select to use a list ")]
			public UnHideAfterCombine unHideAfterCombine;
			[Comment("Select objects to hide after the combine action"),VisibleWhen("selectItemsToHide")]
			public List<InteractiveObject> hideItemsAfterCombine;
			[Comment("Select objects to show after the combine action"),VisibleWhen("selectItemsToUnhide")]
			public List<InteractiveObject> unhideItemsAfterCombine;



			/// <summary>
			/// Named by the VisibleWhen attribute on hideItemsAfterCombine, so that list is shown
			/// only while hideAfterCombine is Select; selectItemsToUnhide does the same for the
			/// unhide list.
			/// </summary>
			public bool selectItemsToHide(){
				if (hideAfterCombine == HideAfterCombine.Select)
					return true;
				return false;
			}
			public bool selectItemsToUnhide(){
				if (unHideAfterCombine == UnHideAfterCombine.Select)
					return true;
				return false;
			}
		}
		public enum DestroyAfterCombine
		{
			None,
			This,
			Other,
			Both
		}
		public enum HideAfterCombine
		{
			None,
			This,
			Other,
			Both,
			Select //requires list
		}
		public enum UnHideAfterCombine {
			None,
			This,
			Other,
			Both,
			Select //requires list

		}
		/// <summary>
		/// Chooses between take and combine in ExecuteAction; ITake copies inInventory into it, so
		/// it becomes true only if a slot was free.
		/// </summary>
		public bool Taken { get; set; }
		public bool isTakeable;
		[SerializeField,Hide]
		private bool inInventory;

		[SerializeField,Hide]
		private int inventorySlot;
		private Actor takingActor;

		private InteractiveObject m_IObject;

		public Sprite inventorySprite;

		[Comment("Events to execute when taking the object"),Serialize,Show,Display(Seq.Last)]
		public List<GameEvent> onTakeEvents;

		[Comment("Use this to override defaults when using the object in a non-combinable object")]
		public string unusableSpeech;
		[Comment("Check this to use the defaults when trying to combine to a non-combinable object")]
		public bool useRandomUnusableDefaults;


		void Awake ()
		{
			m_IObject = GetComponent <InteractiveObject> ();
		}


		public override IEnumerator ExecuteAction ()
		{
		
				// Once the item has been taken, every later execution tries a combine instead of a
				// take.
				if (Taken == false) {
					yield return StartCoroutine (ITake (Actor));
				} else {
						yield return StartCoroutine (ICombine ());
				}
			yield return new WaitForSeconds (0.1f);
		}

		private IEnumerator ITake(Actor actor){

			while (actor.WALKING || VELRALIX_GameState.ii.BUSY) { //make sure the player/actor is not busy
				yield return new WaitForSeconds (0.1f);
			}
			yield return StartCoroutine (IExecuteTakeEvents ());
			// Checked again because the take events that just ran may have left the actor walking
			// or the game busy.
			while (actor.WALKING || VELRALIX_GameState.ii.BUSY) { //make sure the player/actor is not busy
				yield return new WaitForSeconds (0.1f);
			}
			actor.Say ("TAKE ANIMATION GOES HERE");
			while (actor.TALKING  || VELRALIX_GameState.ii.BUSY) {
				yield return new WaitForSeconds (0.1f);
			}
			AddToInventory ();
			m_IObject.PostEvent (ActorActions.Take);
			Taken = inInventory;
			VELRALIX_GameState.ii.CUTSCENE = false;

		}



		/// <summary>
		/// Does anything only when the player has both a focused scene object and a selected
		/// inventory object; otherwise it ends at once, with no speech and no wait.
		/// </summary>
		public IEnumerator ICombine ()
		{

			if (VELRALIX_Player.ii.FocusedObject && VELRALIX_Player.ii.SelectedInventoryObject) {


				foreach (TargetItems _item in ItemsToCombine) {
					if (VELRALIX_Player.ii.FocusedObject == _item.TargetObject) {
							InteractiveObject targetObj = VELRALIX_Player.ii.FocusedObject;
						m_IObject.PostEvent (ActorActions.Combine);
						yield return StartCoroutine(IExecuteCombineEvents(_item.onCombineEvents));
							int slotIndex = Inventory.ii.GetSelectedSlot();
							Inventory.ii.DeSelectSlot(slotIndex);
						// This removes the selected slot, Other hides the target object, Both does
						// both, and None changes neither.
						if(_item.destroyAfterCombine == DestroyAfterCombine.This)
							Inventory.ii.RemoveItemAtIndex (slotIndex);
						else if(_item.destroyAfterCombine == DestroyAfterCombine.Both){
							Inventory.ii.RemoveItemAtIndex (slotIndex);
						targetObj.SwitchState(ObjectStates.Hidden);
						} else if(_item.destroyAfterCombine == DestroyAfterCombine.Other){
							targetObj.SwitchState(ObjectStates.Hidden);
						}

						// The inherited interactiveObject is passed as the source, so This in the
						// hide and unhide settings means the object carrying this item.
						HideOrShowAfterCombine(interactiveObject,targetObj,_item);
						yield return StartCoroutine(IExecuteCombineEvents( _item.afterCombineEvents));
						// Stops at the first match, which skips the unusable speech and the
						// deselect below.
						yield break;
					}

				}


					// Falls back to a random default line when asked to, or when unusableSpeech is
					// empty.
					if (useRandomUnusableDefaults || unusableSpeech == string.Empty) {
						VELRALIX_Player.ii.Say (VELRALIX_Defaults.ii.GetUnUsableDefaults ());
					} else {
						VELRALIX_Player.ii.Say (unusableSpeech);
					}
								
										Inventory.ii.DeSelectSlot (Inventory.ii.GetSelectedSlot ());
										
								
				yield return new WaitForSeconds (0.1f);
		}
	}

	public IEnumerator IExecuteTakeEvents(){ //called when taking the object on a Take Action from player
		// Runs events one at a time, each finishing before the next. Null and disabled entries are
		// skipped, and each event gets this item as its caller before it runs.
		if (onTakeEvents.Count > 0) {
			foreach (GameEvent _event in onTakeEvents) {
				if (_event == null)
					continue;
				if (_event.Disable)
					continue;
				_event.callerAction = this;
				yield return StartCoroutine (_event.IExecute ());
			}
		} 
	}
	public IEnumerator IExecuteCombineEvents(List<GameEvent> _combineEvents){
		if (_combineEvents.Count > 0) {
			foreach (GameEvent _event in _combineEvents) {
				if (_event == null)
					continue;
				if (_event.Disable)
					continue;
				_event.callerAction = this;
				yield return StartCoroutine (_event.IExecute ());
			}
		} 
	}



	public override IEnumerator IMoveBeforeUse ()
	{
		Vector2 _sweetSpot;
		// Before the take, the actor walks to this object's sweet spot; once the item is taken,
		// the actor walks to the focused object it is being combined with.
		if (!Taken) {
			_sweetSpot = interactiveObject.SweetSpot;
		}else 
			_sweetSpot = VELRALIX_Player.ii.FocusedObject.SweetSpot;
		yield return StartCoroutine (Actor.MoveTo (_sweetSpot, VELRALIX_PlayerMovement.ii.movementSpeed));
	}

	//just the normal object name essentially
	public string getFriendlyName ()
	{
		return m_IObject.getFriendlyName ();
	}

	public string getName ()
	{
		return m_IObject.getName ();
	}
	#region Inventory Functions
	public bool IsInInventory ()
	{
		return inInventory;
	}

	public int GetInventorySlot ()
	{
		// Returns 0 when the item is not in the inventory, the same value as slot 0, so check
		// IsInInventory to tell the two apart.
		if (!IsInInventory ())
			return 0;
		return inventorySlot;
	}

	public void SetInventorySlot (int slot)
	{
		inventorySlot = slot;
	}

	public void AddToInventory ()
	{
		// Needs an object tagged TemporalTrash in the scene; FindGameObjectWithTag returns null
		// otherwise and this throws.
		// With every slot full the item stays where it is, and AddItem only says so.
		if (Inventory.ii.FindEmptySlot () >= 0) {
			transform.position = GameObject.FindGameObjectWithTag ("TemporalTrash").transform.position;
			// Only this branch sets inInventory, which ITake copies into Taken. With a full
			// inventory the item stays untaken, and the next execution tries the take again.
			inInventory = true;
		}
		Inventory.ii.AddItem (this);
	}


	public void Take (Actor _actor)
	{
		StartCoroutine (ITake (_actor));
	}

	#endregion

	public void HideOrShowAfterCombine (InteractiveObject source, InteractiveObject target, TargetItems targetItem)
	{
				// Hiding is done before unhiding, so an object named by both ends Interactive:
				// hide This with unhide This leaves the source visible. Select with an empty list
				// changes nothing.
				if (targetItem.hideAfterCombine == HideAfterCombine.This)
						source.SwitchState (ObjectStates.Hidden);
				else if (targetItem.hideAfterCombine == HideAfterCombine.Other)
						target.SwitchState (ObjectStates.Hidden);
				else if (targetItem.hideAfterCombine == HideAfterCombine.Both) {
						source.SwitchState (ObjectStates.Hidden);
						target.SwitchState (ObjectStates.Hidden);
				} else if (targetItem.hideAfterCombine == HideAfterCombine.Select && targetItem.hideItemsAfterCombine.Count != 0) {
						foreach (InteractiveObject obj in targetItem.hideItemsAfterCombine) {
								obj.SwitchState (ObjectStates.Hidden);
						}
				}
				//unhide

				if (targetItem.unHideAfterCombine == UnHideAfterCombine.This)
						source.SwitchState (ObjectStates.Interactive);
				else if (targetItem.unHideAfterCombine == UnHideAfterCombine.Other)
						target.SwitchState (ObjectStates.Interactive);
				else if (targetItem.unHideAfterCombine == UnHideAfterCombine.Both) {
						source.SwitchState (ObjectStates.Interactive);
						target.SwitchState (ObjectStates.Interactive);
				} else if (targetItem.unHideAfterCombine == UnHideAfterCombine.Select) {
					Debug.Log("Hiding or Showing");
						if (targetItem.unhideItemsAfterCombine.Count != 0) {
						Debug.Log("Hiding or Showing");
								foreach (InteractiveObject obj in targetItem.unhideItemsAfterCombine) {
										obj.SwitchState (ObjectStates.Interactive);
								}
						}
				}
	}

}

}
