/*
 * Carries the ActorActions value that BaseObject.PostEvent hands to Message.Post.
 */
using UnityEngine;
using VELRALIX;


namespace VELRALIX{
	public struct OnInteractiveObjectAction{
		
		public ActorActions Action;
		
		
		public OnInteractiveObjectAction(ActorActions _action){
			Action = _action;	
		}
	}
}
