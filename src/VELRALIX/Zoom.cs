/*
 * Cutscene event that runs the cutscene camera's Zoom coroutine. With waitEnd it waits for the
 * zoom to finish; otherwise it starts the zoom and carries on after 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[System.Serializable]
	public class Zoom : GameEvent
	{
		public float speed;
		public float time;

		[Comment("Wait Until the event is done before continuing or trigger the event and move on", true)]
		public bool waitEnd;

		public Zoom (){}

		public override IEnumerator IExecute ()
		{
			if(waitEnd)
				yield return CutsceneController.ii.StartCoroutine(CutsceneCamera.ii.Zoom(speed, time));
			else{
				Debug.Log("Zoominig at: " + speed + " for " + time + " seconds");
				// A positive time uses the timed Zoom overload; a time of zero or less calls the
				// overload that takes only speed.
				if(time>0)
					CutsceneController.ii.StartCoroutine(CutsceneCamera.ii.Zoom(speed, time));
				else
					CutsceneController.ii.StartCoroutine(CutsceneCamera.ii.Zoom(speed));
			}

			yield return new WaitForSeconds(0.1f);
			isDone = true;
		}
	}
}
