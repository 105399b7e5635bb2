/*
 * Base for each cutscene step: Cutscene calls Begin, waits for ended to become true, then clears
 * started and ended in its End.
 */
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX.Cutscenes
{
    [DefineCategory("Delay")]
    public abstract class CutsceneAction : BaseBehaviour
    {

        [ShowAttribute][Category("Delay")][fSlider(0, 10)]
        public float startDelay;
        [Category("Delay")]
        [ShowAttribute][fSlider(0, 10)]

        public float endDelay;
        [Hide]
        public bool started;
        [Hide]
        public bool ended;
        public abstract void Begin();
        public abstract void End();
    }

  
}
