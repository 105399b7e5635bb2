/*
 * Cutscene event that looks up a quest by name through QuestManager and ends it; the coroutine
 * form calls Execute and then waits 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

namespace VELRALIX
{

	[System.Serializable]
	public class QuestEnd : GameEvent {
		public string quest;

		public QuestEnd(){}

		public override void Execute()
		{
			QuestManager.ii.GetQuest(quest).End();
			isDone = true;
		}

		public override IEnumerator IExecute()
		{
			Execute();
			yield return new WaitForSeconds (0.1f);
		}
	}	
}
