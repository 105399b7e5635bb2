/*
 * Runs coroutines on one scene-wide CutsceneController, and defines the abstract base for cutscene
 * actions, whose begin and end steps are coroutines carrying delays and started/ended flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    public class CutsceneController : Vexe.Runtime.Types.BaseBehaviour
    {
        private static CutsceneController _ii = null;
        public static CutsceneController ii
        {
            get
            {
                if (_ii == null)
                {
                    _ii = (CutsceneController)FindObjectOfType(typeof(CutsceneController));
                }

                return _ii;
            }
        }

        /// <summary>
        /// The coroutine runs on this behaviour, so it halts if this object is deactivated or
        /// destroyed.
        /// </summary>
        public void StartChildCoroutine(IEnumerator coroutineMethod)
        {
            base.StartCoroutine(coroutineMethod);
        }
        /// <summary>
        /// Yielding this from another coroutine makes the caller wait until the inner coroutine
        /// finishes.
        /// </summary>
        public IEnumerator iStartChildCoroutine(IEnumerator coroutineMethod)
        {
            yield return base.StartCoroutine(coroutineMethod);
        }
        public IEnumerator StartChainedCoroutine(IEnumerator coroutineMethod1, IEnumerator coroutineMethod2)
        {
            // The second coroutine starts only after the first completes, so they never overlap.
            yield return base.StartCoroutine(coroutineMethod1);
            yield return base.StartCoroutine(coroutineMethod2);
        }
    }


    [System.Serializable]
    public abstract class CutSceneAction
    {
        [Hide]
        public bool started = false;

        [Hide]
        public bool ended = false;

        [Category("Delay")]
        [Show]
        [fSlider(0, 10)]
        public float startDelay = 0;

        [Show]
        [fSlider(0, 10)]
        [Category("Delay")]
        public float endDelay = 0;


        public abstract IEnumerator IBegin();
        public abstract IEnumerator IEnd();
    }
}
