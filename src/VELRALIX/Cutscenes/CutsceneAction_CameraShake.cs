/*
 * Cutscene action that shakes a camera by jittering its local position around where it started.
 * IBegin offsets the position each frame by a random point in a sphere of radius shakeAmount until
 * shakeTime runs out. Afterward it restores both the position and shakeTime, so the action can be
 * run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELRALIX.Cutscenes;
using Vexe.Runtime.Types;


namespace VELRALIX.Cutscenes
{
    public class CutsceneAction_CameraShake : CutsceneAction
    {
        [Show]
        public Camera CameraToShake;
        public float shakeAmount = 0.7f;
        public float shakeTime;
        public float decreaseFactor = 1.0f;
        private Vector3 originalPosition;
        private float defaultShakeTime;
        void OnEnable()
        {

        }
        void Start()
        {
            // Falls back to the cutscene camera when none is assigned in the inspector.
            if (!CameraToShake)
            {
                CameraToShake = CutsceneCamera.ii.cam;
            }
        }
        [Show]
        public override void Begin()
        {
            StartCoroutine(IBegin());
        }
        public override void End()
        {
            ended = true;
        }
        IEnumerator IBegin()
        {
            started = true;
            // shakeTime is counted down in place, so its inspector value is saved here and put
            // back at the end.
            defaultShakeTime = shakeTime;
            // Local position is captured so the shake offsets relative to any parent and returns
            // exactly to it.
            originalPosition = CameraToShake.transform.localPosition;
            while (shakeTime > 0)
            {
                CameraToShake.transform.localPosition = originalPosition + UnityEngine.Random.insideUnitSphere * shakeAmount;
                // Each step is one frame and subtracts that frame's deltaTime, so with a
                // decreaseFactor of 1 a shakeTime of 1 lasts one second.
                shakeTime -= Time.deltaTime * decreaseFactor;
                yield return null;
            }
            shakeTime = defaultShakeTime;
            CameraToShake.transform.localPosition = originalPosition;
            End();
        }
    }
}
