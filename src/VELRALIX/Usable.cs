/*
 * Base for use actions: Awake sets ActionID to Use, and the default ExecuteAction prints a message
 * and waits 0.1 seconds.
 */
using Vexe.Runtime.Types;
using System.Collections;
using UnityEngine;


namespace VELRALIX
{
    [DefineCategory("Animation")]
    [DefineCategory("Assignation")]
    public abstract class Usable : Actions

    {
        protected Usable()
        {
        }
        void Awake()
        {
            ActionID = ActorActions.Use;
        }
        public override IEnumerator ExecuteAction()
        {
            print("Use action");
            yield return new WaitForSeconds(0.1f);
        }
    }
}
