/*
 * Cutscene event that switches the active room through RoomManager and waits for the switch; with
 * no room it only logs a warning, and in both cases it marks itself done.
 */
using UnityEngine;
using System.Collections;

namespace VELRALIX
{

	[System.Serializable]
	public class SetActiveRoom : GameEvent
	{
		public Room room;
		public SetActiveRoom(){}

		public override IEnumerator IExecute ()
		{
			if (room != null) {
				yield return CutsceneController.ii.StartCoroutine (RoomManager.ii.ISetActiveRoom (room));
			} else {
				Debug.LogWarning("No room defined. Aborting!");
			}
			isDone = true;
			yield return new WaitForSeconds(0.01f);
		}
	}
}
