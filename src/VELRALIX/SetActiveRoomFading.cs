/*
 * Cutscene event that fades the screen out, switches the active room through RoomManager, then
 * fades back in, with each step waiting for the one before it to finish.
 */
using UnityEngine;
using System.Collections;

namespace VELRALIX
{

	[System.Serializable]
	public class SetActiveRoomFading : GameEvent
	{
		public Room room;
		public float fadeSpeed;

		public SetActiveRoomFading(){}

		public override IEnumerator IExecute ()
		{
			// Without a room it marks itself done and returns early.
			if (room == null) {
				Debug.LogWarning ("No room defined. Aborting");
				isDone = true;
				yield break;
			}

			// A fadeSpeed of 0 is replaced by 5, and the field keeps that value for later runs.
			if (fadeSpeed == 0) fadeSpeed = 5;

			yield return CutsceneController.ii.StartCoroutine (VELRALIX_CameraEffects.ii.IFadeOut (fadeSpeed));
			yield return CutsceneController.ii.StartCoroutine (RoomManager.ii.ISetActiveRoom (room));
			yield return CutsceneController.ii.StartCoroutine (VELRALIX_CameraEffects.ii.IFadeIn (fadeSpeed));
			isDone = true;
		}
	}
}
