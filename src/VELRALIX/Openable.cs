using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    /// <summary>
    /// Open/close module. The action toggles Open and Closed; while Locked the player says a locked line and the state
    /// stays until Lockable.Unlock sets it to Closed.
    /// </summary>
    [Serializable]
    [RequireComponent(typeof(InteractiveObject))]
    public class Openable : Actions
    {
        [Comment("Open, Closed or Locked. A locked object only opens after being unlocked (see Lockable).", true)]
        public OpenableStates State;

        [Comment("Events to execute before unlocking the object"), Serialize, Show, Display(Seq.Last)]
        public List<GameEvent> beforeUnlockingEvents = new List<GameEvent>();

        [Comment("Events to execute after unlocking the object"), Serialize, Show, Display(Seq.Last)]
        public List<GameEvent> afterUnlockingEvents = new List<GameEvent>();

        private void Awake()
        {
            ActionID = ActorActions.Open;
        }

        public override IEnumerator ExecuteAction()
        {
            if (State == OpenableStates.Locked)
            {
                yield return StartCoroutine(VELRALIX_Player.ii.ISay(VELRALIX_Defaults.ii.GetLockedDefaults()));
            }
            else if (State == OpenableStates.Closed)
            {
                State = OpenableStates.Open;
            }
            else
            {
                State = OpenableStates.Closed;
            }
            yield return new WaitForSeconds(0.1f);
        }

        public IEnumerator ExecuteBeforeUnlockingActions()
        {
            yield return StartCoroutine(IExecuteEvents(beforeUnlockingEvents));
        }

        public IEnumerator ExecuteAfterUnlockingActions()
        {
            yield return StartCoroutine(IExecuteEvents(afterUnlockingEvents));
        }

        // Null and disabled events are skipped; each runs to completion with this module as callerAction.
        IEnumerator IExecuteEvents(List<GameEvent> events)
        {
            foreach (GameEvent _event in events)
            {
                if (_event == null || _event.Disable)
                    continue;
                _event.callerAction = this;
                yield return StartCoroutine(_event.IExecute());
            }
        }
    }
}
