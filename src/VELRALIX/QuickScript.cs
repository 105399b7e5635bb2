/*
 * Cutscene event that runs a block of script text: cutsceneScript is split with
 * Utilities.splitString, and each piece is fed in order to one shared GameEventParser, waiting for
 * each piece to finish. The cutscene camera is enabled around the run, and afterwards the parser's
 * current actor is reset to a normal emotion. runOnce together with hasRun lets the block be
 * skipped after its first complete run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vexe.Runtime.Types;

namespace VELRALIX
{

	[System.Serializable]
	public class QuickScript : GameEvent
	{

		[Paragraph]
		public string cutsceneScript;

		[Hide]
		public bool hasRun;
		public bool runOnce;

		public QuickScript (){}

		public void Begin()
		{
			CutsceneController.ii.StartChildCoroutine (IExecute());	
		}

		public override IEnumerator IExecute()
		{
			if (runOnce && hasRun) {
				isDone = true;
				yield break;
			}

			StartCutscene ();

			GameEventParser parser = new GameEventParser();
			parser.callerAction = callerAction;
			string [] splittedText = Utilities.splitString (cutsceneScript);
			for (int i = 0; i < splittedText.Length; i++) {
				yield return CutsceneController.ii.StartCoroutine (parser.IParseGameEvent(splittedText[i], false));
			}

			// Falls back to the player when the script never set an actor, so the emotion reset
			// always has a target.
			if (parser.currentActor == null) parser.currentActor = VELRALIX_Player.ii;
			yield return CutsceneController.ii.StartCoroutine (parser.currentActor.SetEmotion(ActorEmotions.normal));

			yield return new WaitForSeconds(0.01f);
			// hasRun is set only after every piece has finished, so an interrupted run can be
			// played again.
			hasRun = true;

			StopCutscene ();
			isDone = true;
		}

		/// <summary>
		/// Gets run once config
		/// </summary>
		/// <returns><c>true</c>, Returns false if set to always run, returns true of the event has already run. </returns>
		public bool HasRunOnce()
		{
			if (runOnce) {
				return hasRun;
			} else {
				return false;
			}
		}

		public static void StartCutscene()
		{
			CutsceneCamera.ii.Enable ("Cutscene");
		}

		public static void StopCutscene()
		{
			CutsceneCamera.ii.Disable ("Cutscene");
		}

		public override void Execute(){}
	}
}
