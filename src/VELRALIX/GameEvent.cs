/*
 * Declares an abstract serializable event that stores its triggering actor action, caller action,
 * done flag and disable flag, and exposes coroutine and plain execution entry points.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Vexe.Runtime.Types;

namespace VELRALIX {
    public class TriggeredEvents {

    }

    [System.Serializable]
    public abstract class GameEvent {

        [Serialize, Hide]
        public ActorActions triggerAction;

        [Hide, Serialize]
        public Actions callerAction;

        [Hide, Serialize]
        public bool isDone { get; set; }

        public bool Disable;

        /// <summary>
        /// Subclasses supply the coroutine body. Execute does nothing unless it is overridden.
        /// </summary>
        abstract public IEnumerator IExecute();

        protected GameEvent() { }


        public virtual void Execute() {
        }

    }

}
