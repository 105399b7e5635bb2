/*
 * Cutscene event that slides a GameObject toward endPosition by interpolating in 2D from where it
 * started, advancing a 0 to 1 timer each frame by deltaTime times movementSpeed.
 */
using UnityEngine;
using System.Collections;

namespace VELRALIX
{
	public class MoveGameObjectTo : GameEvent
	{ 
		public GameObject gameObject;
		public float movementSpeed;
		float timer = 0;  
		public Transform endPosition;

		public MoveGameObjectTo(){}

		public override IEnumerator IExecute ()
		{
			Vector2 startPosition = gameObject.transform.position;
			while(timer <= 1f)
			{
				// Example: with a movementSpeed of 2 the timer passes 1 after about half a second.
				timer = timer + Time.deltaTime * movementSpeed;
				Vector3 newPos = Vector2.Lerp(startPosition, endPosition.position, timer);
				gameObject.transform.position = newPos;
				yield return new WaitForEndOfFrame();
			} 

			yield return new WaitForSeconds(0.1f);
			isDone = true;
		}
	}
}
