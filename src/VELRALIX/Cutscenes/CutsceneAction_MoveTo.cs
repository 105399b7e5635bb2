/*
 * Cutscene action that walks an actor to a 2D destination. Begin fills in defaults, then IBegin
 * runs the actor's MoveTo coroutine and sets ended when it completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELRALIX.Cutscenes;
using Vexe.Runtime.Types;

namespace VELRALIX.Cutscenes
{
    public class CutsceneAction_MoveTo : CutsceneAction
    {
        [Show]
        public Actor actor;
        public Vector2 Destination;
        [Show]
        public Transform DestinationTransform;
        [Show]
        public float speed;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so new instances
        /// target the player.
        /// </summary>
        public void Reset()
        {
            actor = VELRALIX_Player.ii;
        }
        public override void Begin()
        {
            SetDefaults();
            StartCoroutine(IBegin());

        }

        public override void End()
        {
            ended = true;

        }
        IEnumerator IBegin()
        {
            started = true;

            yield return StartCoroutine(actor.MoveTo(Destination, speed));
            End();
        }

        void SetDefaults()
        {
            // A destination transform overrides the typed Destination, keeping only its x and y.
            if (DestinationTransform != null)
            {
                Destination = new Vector2(DestinationTransform.position.x, DestinationTransform.position.y);
            }
            // Speed 0 means the player's movement speed; the value is written back, so it persists
            // for later runs.
            if (speed == 0)
            {
                speed = VELRALIX_PlayerMovement.ii.movementSpeed;
            }
        }
    }
}
