/*
 * An action that unlocks the Openable component on the same object. It runs that component's
 * before-unlocking actions, sets its state to Closed, waits 0.1 s, then runs its after-unlocking
 * actions. Executing the action runs this sequence and then waits another 0.1 s.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[Serializable,DefineCategory("Status","Events"),RequireComponent(typeof(Openable))]
	public class Lockable : Actions
	{
		
		
		private Openable openableModule;
		public VELRALIX_Item Unlocker;
		

		void Awake ()
		{
			openableModule = GetComponent <Openable> ();
		}
		public IEnumerator Unlock(){
			yield return StartCoroutine (openableModule.ExecuteBeforeUnlockingActions ());
			openableModule.State = OpenableStates.Closed;
			Debug.Log("Unlocking");
			yield return new WaitForSeconds(0.1f);
			yield return StartCoroutine (openableModule.ExecuteAfterUnlockingActions ());
		}
		/// <summary>
		/// Unlocks the object (an Item combined with the Unlock method runs it).
		/// </summary>
		public override IEnumerator ExecuteAction ()
		{
			yield return StartCoroutine (Unlock ());
			yield return new WaitForSeconds(0.1f);
		}
		
		
	}

}
