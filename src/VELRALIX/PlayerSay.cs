/*
 * Cutscene event that runs the player's ISay coroutine on the cutscene controller and marks itself
 * done only when the speech has finished.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[System.Serializable]
	public class PlayerSay : GameEvent
	{
		[Paragraph]
		public string message;

		public PlayerSay(){}

		public override IEnumerator IExecute()
		{
			yield return CutsceneController.ii.StartCoroutine(VELRALIX_Player.ii.ISay(message));
			isDone = true;
		}
	}
}
