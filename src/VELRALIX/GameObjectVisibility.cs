/*
 * Cutscene event that turns a chosen GameObject on or off according to enable, marks itself done,
 * then waits a hundredth of a second.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[System.Serializable]
	public class GameObjectVisibility : GameEvent
	{

		[Comment ("Enable/Disable a gameObject visibility.", true)]
		public GameObject gameObject;
		public bool enable;


		public GameObjectVisibility(){}

		public override IEnumerator IExecute()
		{
			gameObject.SetActive(enable);
			isDone = true;
			yield return new WaitForSeconds(0.01f);
		}
		
	}
}
