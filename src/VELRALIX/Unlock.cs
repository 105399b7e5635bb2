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
				yield break;
			}

			// Needs a Lockable component. Otherwise it logs and stops without marking done.
			if (baseObject.GetComponent<Lockable>() == null) {
					Debug.LogWarning ("Object is not Lockable!");
				yield break;
			}

			yield return CutsceneController.ii.StartCoroutine (baseObject.GetComponent<Lockable>().Unlock ());
			isDone = true;
		}
	}
}
