/*
 * An action that runs its list of entry events in order when executed, waiting for each event's
 * coroutine to finish before starting the next. Null entries are skipped, and a null or empty list
 * does nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Vexe.Runtime.Types;

namespace VELRALIX
{
	[Serializable,DefineCategory("Status","Events")]
	public class CinematicRoom: Actions
	{

		[Show,Serialize,Comment("Events  to be executed On Entry"),Display(Seq.Last)]
		[Category("Events")]
		public List<GameEvent> onLoadEvents;

		void Awake ()
		{
			ActionID = ActorActions.CinematicRoom;
		}

		public override IEnumerator ExecuteAction ()
		{
			yield return StartCoroutine (OnLoad ());
			yield return new WaitForSeconds (0.01f);
		}

		public IEnumerator OnLoad(){
			if (onLoadEvents != null && onLoadEvents.Count > 0) {
				foreach (GameEvent _event in onLoadEvents) {
					if (_event == null)
						continue;
					yield return StartCoroutine (_event.IExecute ());
				}
			}
		}
	}
}
