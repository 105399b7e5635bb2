/*
 * Cutscene event that sends an actor, or the player when no actor is set, through targetExit by
 * calling its Execute; with no exit set it only logs a warning.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

namespace VELRALIX
{

	[System.Serializable]
	public class UseExit : GameEvent
	{
		[Comment ("Makes an actor use an exit. If no actor specified, moves the player", true)]
		public Actor actor;

		[Comment ("The desired Exit the actor will use", true)]
		public Exit targetExit;

		[fSlider (0.01f, 10f)]
		public float fadeTime;

		public UseExit(){}

		public override IEnumerator IExecute ()
		{
			// The fallback is written into the field, so later runs keep using the player.
			if (actor == null) actor = VELRALIX_Player.ii;

			if (targetExit != null) {
				targetExit.Execute (actor);
			}else{
				Debug.LogWarning("[MoveToRoom] Event error, make sure you specified a target exit");
			}
			isDone = true;
			yield return new WaitForSeconds(0.01f);
		}
	}
}
