/*
 * Component for an interactive scene object: it holds its names, interaction state, sweet spot and
 * the allowedActions list, and keeps that list in step with the action components on the same
 * GameObject. FindModules reads those components, sets the hidden flags and adds or removes the
 * matching ActorActions. Only Reset and the editor Update call it, so in a build the list stays as
 * serialized. SwitchState moves the object to the layer that VELRALIX_Defaults.ii configures for
 * the chosen state. With obstacle set, Update rewrites the sprite's sorting order from its Y
 * position every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using UnityEngine;
using Vexe.Runtime.Extensions;
using Vexe.Runtime.Helpers;
using Vexe.Runtime.Types;
using VELRALIX;

namespace VELRALIX
{
	[DefineCategory("Help")]
	[DefineCategory("Status",  "Events")]
	[DefineCategory("Setup")]
	
	
	[RequireComponent(typeof(Collider2D))]
	[ExecuteInEditMode]
	
	
	public class InteractiveObject : BaseObject {

		
		[Category("Setup")]
		[Comment("The name of the object.", true)]
		public string Name;
		
		
		[Category("Setup")]
		[Comment("The name of the object. I will be used on hotspots display", true)]
		[Show]
		public string friendlyName;
		
		
		[Category("Setup")]
		[Show]
		public string article;
		
		
		[Comment("The obstacle flag, if tru, will update the Z axis automatically acording to its current Y axis. Useful for objects in the middle of the screen wich an actor will be behind and in front according to its Y axis position.)", true)]
		[Category("Setup")]
		public bool obstacle;
		
		
		[Button("SwitchState")]
		[Comment("The State defines the posibility to interact with the object and to show it or hide it.", true)]
		public ObjectStates State;
		
		
		[BetterV2]
		[Category("Setup")]
		[Comment("The 'Sweet Spot', is the prefered spot where the actor would walk to in order execute an action.", true)]
		public Vector2 sweetSpotCoordinates;
		
		
		[VisibleWhen("obstacle")]
		[Category("Setup")]
		public SpriteRenderer spriteRenderer;

		

		/// <summary>
		/// Flags written by FindModules to record which action components were found; several
		/// removals below depend on their previous value.
		/// </summary>
		[Hide]
		public bool examinable;
		[Hide]
		public bool usable;
		[Hide]
		public bool openable;
		[Hide]
		public bool container;
		[Hide]
		public bool lockable;
		[Hide]
		public bool talkable;
		[Hide]
		public bool exit;
		[Hide]
		public bool takeable;
		[Hide]
		public bool combinable;


		[Display((Seq)4)]
		[Category("Status")]
		[Show]
		public List<ActorActions> allowedActions = new List<ActorActions>();

		
		
		/// <summary>
		/// Each layer comes from a LayerMask by taking the base-2 logarithm of its value, so a mask
		/// of 256 gives layer 8; a state not listed here changes neither the layer nor State.
		/// </summary>
		public void SwitchState(ObjectStates _state){
			
			if(_state ==  ObjectStates.Interactive){
				gameObject.layer = (int)Mathf.Log(VELRALIX_Defaults.ii.InteractiveLayer.value, 2);
				State = _state;
			}
			
			if(_state == ObjectStates.NonInteractive){
				gameObject.layer = (int)Mathf.Log(VELRALIX_Defaults.ii.NonInteractiveLayer.value, 2);
				State = _state;
			}
			
			if(_state == ObjectStates.Hidden){
				gameObject.layer = (int)Mathf.Log(VELRALIX_Defaults.ii.HiddenLayer.value, 2);
				State = _state;
				
			}
		}		
			
		/// <summary>
		/// World position plus the offset: at (2, 1) with offset (0, -0.5) it is (2, 0.5).
		/// </summary>
		public Vector2 SweetSpot{
			get{ return (Vector2)transform.position + sweetSpotCoordinates;					
			}
		}	
		
		
		/**
* Function: DrawGizmosSlected
* -------------------
* Draws the sweetSpot hadle
* 
* Only in the Editor
* 
*/
		void OnDrawGizmosSelected(){
			
			// The sphere is skipped only when the world point is exactly the origin, not when the
			// offset is zero.
			if(SweetSpot != Vector2.zero){
				
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere(SweetSpot, 0.15f);
				
			}
			
		}	
		
		/// <summary>
		/// Also runs when Unity resets the component in the editor; it fills the names from the
		/// GameObject name, picks up a SpriteRenderer on this object if there is one, and refreshes
		/// the action list.
		/// </summary>
		public virtual void Reset(){
			
			gameObject.layer = (int)Mathf.Log( VELRALIX_Defaults.ii.InteractiveLayer.value , 2 );
			
			if(GetComponent<SpriteRenderer>() != null){
				spriteRenderer = GetComponent<SpriteRenderer>();
			}
			
			Name = gameObject.name;
			friendlyName = Name;
			article = "the";
			
			FindModules();
			
			
		}
		
		private void Update(){
			
			// ExecuteInEditMode makes Update run in the editor too, so the action list follows
			// components as they are added or removed there.
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor){	
				FindModules();
			}
			
			#region Obstacle
			if(obstacle){
				// Lower on screen means a higher order: y 1.25 gives -12 after truncation and y -2
				// gives 20, so the lower sprite draws in front. spriteRenderer must be assigned
				// whenever obstacle is set.
				spriteRenderer.sortingOrder =  (int)(transform.position.y * -10);
			}
			
			#endregion
		}
		
		/// <summary>
		/// Contains is checked before each Add so no action is listed twice.
		/// </summary>
		private void FindModules(){
			
			#region Actor
			if(gameObject.GetComponent<Actor>()){
				
				if(gameObject.GetComponent<Actor>() && gameObject.GetComponent<Actor>().canBeTalked){
						talkable = true;
						
						if(allowedActions == null ||  !allowedActions.Contains(ActorActions.Talk)){
							allowedActions.Add(ActorActions.Talk);
						}
						
				}
				
				// An Actor that cannot be talked to loses Talk whatever the flag says, while a
				// GameObject without an Actor loses it only if talkable was already set.
				if(gameObject.GetComponent<Actor>() &&  !gameObject.GetComponent<Actor>().canBeTalked){
					
					if(allowedActions.Contains(ActorActions.Talk)){
						allowedActions.Remove(ActorActions.Talk);		
					}
					
					talkable = false;
				}
					
			}else{
				
				if(talkable && allowedActions.Contains(ActorActions.Talk)){
					allowedActions.Remove(ActorActions.Talk);		
				}
				
				talkable = false;
				
			}
			#endregion
			
			#region Examinable
			
			if(gameObject.GetComponent<Examinable>()){
				
					examinable = true;
				
				if(allowedActions == null ||  !allowedActions.Contains(ActorActions.Examine)){
					allowedActions.Add(ActorActions.Examine);
				}
					
			}else{
				
				// Removal depends on the old flag, so an Examine entered by hand without the
				// component is kept.
				if(examinable && allowedActions.Contains(ActorActions.Examine)){
					allowedActions.Remove(ActorActions.Examine);		
				}
				
				examinable = false;
			}	
			
			#endregion
			
			#region Openable
			if(gameObject.GetComponent<Openable>()){
				
					openable = true;
				
				if(allowedActions == null ||  !allowedActions.Contains(ActorActions.Open)){
					allowedActions.Add(ActorActions.Open);
				}
					
			}else{
				
				// Unlike the other regions, Open is removed whether or not openable was set.
				if(allowedActions.Contains(ActorActions.Open)){
					allowedActions.Remove(ActorActions.Open);		
				}
				
				openable = false;
			}
			#endregion
			
			#region Usable
			if(gameObject.GetComponent<Usable>()){
				
					usable = true;
					
				if(allowedActions == null || !allowedActions.Contains(ActorActions.Use)){
					allowedActions.Add(ActorActions.Use);
				}
					
			}else{
				
				if(usable && allowedActions.Contains(ActorActions.Use)){
					allowedActions.Remove(ActorActions.Use);		
				}
				
					usable = false;
			}
			#endregion
			
			#region Exit
			if(gameObject.GetComponent<Exit>()){	
				
				// An openable exit offers Exit only while its Openable is Open; in the editor this
				// is re-checked every frame.
				if(gameObject.GetComponent<Openable>() != null ){
					
					//If an exit is openable, it's an exit when it's open
					if(gameObject.GetComponent<Openable>().State == OpenableStates.Open){
						
						exit = true;
						
						if(allowedActions == null ||  !allowedActions.Contains(ActorActions.Exit)){
							allowedActions.Add(ActorActions.Exit);	
						}
						
					}else{
						
						if(exit && allowedActions.Contains(ActorActions.Exit)){
							allowedActions.Remove(ActorActions.Exit);		
						}
						
						exit = false;
						
					}
					
				}else{ //if its NOT openable is always an exit 	
					
					if(allowedActions == null ||  !allowedActions.Contains(ActorActions.Exit)){
						allowedActions.Add(ActorActions.Exit);	
					}
					
						exit = true;
						
				}
					
			}else{
				
				
				if(exit && allowedActions.Contains(ActorActions.Exit)){
					allowedActions.Remove(ActorActions.Exit);		
				}
				
				exit = false;
			}	
			
			#endregion
			
			#region Lockable
			// Lockable and container only set their flags and add no action.
			if(gameObject.GetComponent<Lockable>() != null){
				
					lockable = true;
				
			}else{
				
					lockable = false;
			}
			#endregion
			
			#region Take
			if(gameObject.GetComponent<Item>()){
				
			
				// An item in the inventory can be combined but not taken; one in the scene can be
				// taken but not combined.
				if(gameObject.GetComponent<Item>().IsInInventory()){
					
					combinable = true;
					takeable = false;
					
					if(allowedActions == null ||  !allowedActions.Contains(ActorActions.Combine)){
						allowedActions.Add(ActorActions.Combine);	
					}
					
					if(allowedActions.Contains(ActorActions.Take)){
						allowedActions.Remove(ActorActions.Take);		
					}
						
				}
				
				
				if(!gameObject.GetComponent<Item>().IsInInventory()){
					
					takeable = true;
					combinable = false;
					
					if(allowedActions == null ||  !allowedActions.Contains(ActorActions.Take)){
						allowedActions.Add(ActorActions.Take);	
					}
					
						if(allowedActions.Contains(ActorActions.Combine)){
						allowedActions.Remove(ActorActions.Combine);		
					}
				}
					
			}else{
					
					// Without an Item, Take and Combine are removed only if their flags were set.
					if(takeable && allowedActions.Contains(ActorActions.Take)){
						allowedActions.Remove(ActorActions.Take);		
					}
					
					if(combinable && allowedActions.Contains(ActorActions.Combine)){
						allowedActions.Remove(ActorActions.Combine);		
					}
					
					combinable = false;		
					takeable = false;
			}
			#endregion
			
			#region OpenableContainer
			
			if(gameObject.GetComponent<VELRALIX_OpenableContainer>()){
				
					container = true;
					
			}else{
				
				container = false;
			}
			
			#endregion
			
		}
		
		/// <summary>
		/// Falls back to 0 when there is no SpriteRenderer on this GameObject.
		/// </summary>
		public int GetLayerOrder(){
			
			if(GetComponent<SpriteRenderer>() != null ){
				return GetComponent<SpriteRenderer>().sortingOrder;
			}else{
				return 0;
			}
			
		}
	
		public string getFriendlyName(){
			return friendlyName;
		}
		
		public string getName(){
			
			return Name;
		}
		
	}

}
