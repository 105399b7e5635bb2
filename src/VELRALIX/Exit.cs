/*
 * Exit action that moves an actor through a door to its paired targetExit. ExecuteAction posts the
 * Exit event and waits on the target's OnEntry. OnEntry fades out, activates the target's room,
 * places the actor there, fades in and then runs that door's entry events in order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection.Emit;
using Vexe.Runtime.Helpers;
using Vexe.Runtime.Extensions;
using Vexe.Runtime.Types;
using VELRALIX;
using UnityEngine;


namespace VELRALIX {
	[RequireComponent(typeof(InteractiveObject))]
	public class Exit: Actions {
		
		
		[Comment("The door where this door leads to.", true)]
		public Exit targetExit;
		
		
		[Comment("The room this door belongs to.", true)]
		public Room room;
		
		
		[Category("Events")]
		[Show]
		[Comment("Events  to be executed On Entry", true)]
		[Serialize][Display((Seq)11)]
		public List<GameEvent> onEntryEvents;


		
		public void OnEnable(){
			
			// A Room in the parent hierarchy overrides the inspector value; otherwise the assigned
			// room stays.
			if(GetComponentInParent<Room>() != null){room = GetComponentInParent<Room>();}
			
			interactiveObject = GetComponent<InteractiveObject>();	
		}
	
		private void Awake(){
			ActionID = ActorActions.Exit;	
		}
		
		
		
		public override IEnumerator ExecuteAction(){
			
			if(targetExit == null){ Debug.LogError("No target Exit Defined"); yield break; }
						
			interactiveObject.PostEvent(ActorActions.Exit);

			yield return StartCoroutine( targetExit.OnEntry(Actor) );	
			
			// Cleared only after the whole entry sequence, events included, has finished.
			VELRALIX_HotSpotsGUI.ii.HotspotText = string.Empty;
		}

		
		
		
		
		
		#region Entry Logic
		
		public IEnumerator OnEntry(Actor actor, float fadeSpeed = 5){
			
			yield return StartCoroutine(VELRALIX_CameraEffects.ii.IFadeOut(fadeSpeed));
			
			yield return CutsceneController.ii.StartCoroutine(RoomManager.ii.ISetActiveRoom(room));
			
			RoomManager.ii.MoveActorToActiveRoom(actor, this, Vector2.zero);
			
			yield return StartCoroutine(VELRALIX_CameraEffects.ii.IFadeIn(fadeSpeed));
			
			Debug.Log("Entry");

			yield return new WaitForSeconds(0.1f);
				
		
			if(onEntryEvents != null && onEntryEvents.Count > 0){
				
	 		 	// Each event finishes before the next starts; null entries are skipped.
	 		 	foreach(GameEvent _event in onEntryEvents){
						
					if(_event == null){continue;}	
					
	 		 		yield return StartCoroutine(_event.IExecute());	
									
				}	
			}
			
		}
		
		#endregion
	
	}

}
