/*
 * Cutscene action that logs a text, waits waitTime seconds and then marks itself ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELRALIX.Cutscenes;
using Vexe.Runtime.Types;

namespace VELRALIX.Cutscenes
{
    public class CutsceneAction_DebugLog : CutsceneAction
    {
        public string debugText;
        public float waitTime;
        public override void Begin()
        {


            // Begin returns at once; completion is signalled only through ended.
            StartCoroutine(IBegin());
        }
        public override void End()
        {
            ended = true;
        }


        IEnumerator IBegin()
        {
            Debug.Log(debugText);
            yield return new WaitForSeconds(waitTime);
            End();
        }




    }
}
