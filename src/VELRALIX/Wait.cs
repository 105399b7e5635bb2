/*
 * Cutscene event that logs the delay, waits time seconds of scaled game time, then marks itself
 * done.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[System.Serializable]
	public class Wait : GameEvent
	{
		[fSlider (0, 60)]
		public float time;

		public Wait(){}

		public override IEnumerator IExecute ()
		{
			Debug.Log ("Waiting " + time + "Seconds.");
			yield return new WaitForSeconds(time);

			isDone = true;
		}
	}
}
