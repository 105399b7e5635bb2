/*
 * Cutscene event that turns a SpriteRenderer on or off according to enable, marks itself done,
 * then waits a hundredth of a second.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[System.Serializable]
	public class SpriteRendererVisibility : GameEvent
	{

		[Comment ("Enable/Disable a Sprite Renderer visibility.", true)]
		public SpriteRenderer spriteRenderer;

		public bool enable;

		public SpriteRendererVisibility(){}

		public override IEnumerator IExecute()
		{
			spriteRenderer.enabled = enable;
			isDone = true;
			yield return new WaitForSeconds(0.01f);
		}
		
	}
}
