/*
 * Cutscene action that pans the cutscene camera in 2D from a start point to an end point, and
 * optionally back again. Begin starts IBegin, which takes the endpoints from two transforms or
 * from entered coordinates and waits while the game state is busy. It then interpolates the camera
 * position each frame while keeping its original depth. The shared CutsceneCamera MOVING flag is
 * raised during the pan and lowered afterward. IBegin then waits WaitBeforeEnd seconds plus any
 * further movement or busy state before calling End, which sets ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELRALIX.Cutscenes;
using Vexe.Runtime.Types;

namespace VELRALIX.Cutscenes
{
    public class CutsceneAction_CameraMoveTo : CutsceneAction
    {
        /// <summary>
        /// Selects which pair of endpoint fields IBegin reads; the two predicates below make the
        /// inspector show only that pair.
        /// </summary>
        [Show]
        public targetTypeEnum targetType;
        [Show][VisibleWhen("showTransforms")]
        public Transform From;
        [VisibleWhen("showTransforms")][Show]
        public Transform To;
        [BetterV2][Show][VisibleWhen("showCoordinates")]
        public Vector2 FromV2;
        [BetterV2][VisibleWhen("showCoordinates")][Show]
        public Vector2 ToV2;
        [Show]
        public float Speed;
        [Show]
        public float WaitBeforeEnd;
        [Show]
        public bool PingPong;
        public enum targetTypeEnum
        {
            Transforms,
            Coordinates
        }
        bool showTransforms()
        {
            return targetType == targetTypeEnum.Transforms;
        }
        bool showCoordinates()
        {
            return targetType == targetTypeEnum.Coordinates;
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
            //wait for previous actions to be over(if any)
            var MainCamTransform = Camera.main.transform;
            // Only the depth of this position is used, so the moving camera stays on its own z
            // plane.
            var DefaultPosition = CutsceneCamera.ii.cam.gameObject.transform.position;
            var startPosition = FromV2;
            var finalPosition = ToV2;
            // Coordinates are used as entered; the Transforms type reads the two transforms.
            if (targetType == targetTypeEnum.Transforms)
            {
                // Without a start transform the pan begins at the main camera's position.
                if(From == null)
                {
                    From = MainCamTransform;
                }
                startPosition = From.position;
                // A missing destination is logged and replaced by the main camera, giving a pan to
                // where the main camera stands.
                if (To == null)
                {
                    Debug.LogError("A destination is needed for the camera");
                    To = MainCamTransform;
                }
                finalPosition = To.position;
            }
            // A Speed of 0 would never finish the loop, so it is treated as 1.
            if (Speed == 0)
                Speed = 1;
            float timer = 0.0f;
           
            while(VELRALIX_GameState.ii.BUSY)
            {
                yield return new WaitForSeconds(0.1f);
            }
            started = true;
            // MOVING stays true through both passes, so other code polling it waits for the whole
            // pan.
            CutsceneCamera.ii.MOVING = true;
            while (timer <= 1.0f)
            {
                // One pass takes about 1/Speed seconds; for example, Speed 0.5 gives about 2 s.
                // Lerp clamps the timer at 1, so the last step lands on the target.
                timer += Time.deltaTime * Speed;
                Vector3 newPos = Vector2.Lerp(startPosition, finalPosition, timer);
                newPos.z = DefaultPosition.z;
                CutsceneCamera.ii.gameObject.transform.position = newPos;
                yield return new WaitForEndOfFrame();
            }
            // The return pass reuses Speed, so with Speed 0.5 a ping-pong takes about 4 s instead
            // of 2 s.
            if(PingPong)
            {
                timer = 0.0f;
                while (timer <= 1.0f)
                {
                    timer += Time.deltaTime * Speed;
                    Vector3 newPos = Vector2.Lerp(finalPosition, startPosition, timer);
                    newPos.z = DefaultPosition.z;
                    CutsceneCamera.ii.gameObject.transform.position = newPos;
                    yield return new WaitForEndOfFrame();
                }
            }

            CutsceneCamera.ii.MOVING = false;
            // WaitBeforeEnd holds the camera in place before the action reports completion.
            yield return new WaitForSeconds(WaitBeforeEnd);
            while (CutsceneCamera.ii.MOVING || VELRALIX_GameState.ii.BUSY)
            {
                yield return new WaitForSeconds(0.1f);
            }
            End();
        }
    }
}
