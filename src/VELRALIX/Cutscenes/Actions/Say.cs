/*
 * Cutscene action that has an actor speak one line. IBegin waits until the actor is silent and the
 * game state is not busy, then marks the action started. It optionally switches to the actor's
 * close-up camera, speaks, and waits for the speech to finish before switching back. IEnd only
 * sets the ended flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;
using VELRALIX.Cutscenes;

namespace VELRALIX.Cutscenes.Actions
{
    [Serializable]
    public class Say : CutSceneAction
    {
        public Actor actor;
        [Show][Paragraph]
        public string speech;
        public bool CloseUP;

        public override IEnumerator IBegin()
        {
            // A missing actor falls back to the player, so the line is still spoken but an error
            // is logged.
            if (!actor)
            {
                actor = VELRALIX_Player.ii;
                Debug.LogError("No actor chosen to say, defaulting to Player Actor!");
            }
            // The first wait keeps this line from cutting into speech already in progress; the
            // second keeps IBegin running until this line is done.
            while (actor.TALKING || VELRALIX_GameState.ii.BUSY)
            {
                yield return new WaitForSeconds(0.1f);
            }
            started = true;
            if (CloseUP)
            {
                actor.UseCloseUpCamera(true);
            }
            actor.Say(speech);
            Debug.Log(speech);
            while (actor.TALKING || VELRALIX_GameState.ii.BUSY)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (CloseUP)
            {
                actor.UseCloseUpCamera(false);
            }
        }
        public override IEnumerator IEnd()
        {
            ended = true;
            yield return new WaitForSeconds(0.1f);
        }
        bool hasActor()
        {
            return actor != null;
        }

        /// <summary>
        /// With no actor assigned the label is a fixed placeholder; null names or speech get
        /// fallback text.
        /// </summary>
        public override string ToString()
        {
            if (actor != null)
            {
                string actorName = actor.actorName ?? "DefaultActor";
                string speechText = speech ?? "DefaultActor";
                return "Say: (" + speechText + ") - " + actorName;
            }
            return "Say Something";

        }
    }
}
