/*
 * Cutscene event that unlocks a BaseObject by running its Lockable component's Unlock coroutine
 * and waiting for it; with no object set it logs a warning and ends early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace VELRALIX
{

	[System.Serializable]
	public class Unlock : GameEvent
	{
		public BaseObject baseObject;

		public Unlock(){}

		public override IEnumerator IExecute ()
		{
			if (baseObject == null) {
				Debug.LogWarning ("No obj defined. Aborting");
				isDone = true;
				yield break;
			}

			// Needs a Lockable component. Otherwise it logs, marks itself done and stops.
			if (baseObject.GetComponent<Lockable>() == null) {
					Debug.LogWarning ("Object is not Lockable!");
				isDone = true;
				yield break;
			}

			yield return CutsceneController.ii.StartCoroutine (baseObject.GetComponent<Lockable>().Unlock ());
			isDone = true;
		}
	}
}
