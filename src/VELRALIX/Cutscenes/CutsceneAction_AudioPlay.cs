/*
 * Plays one clip through the AudioSource on this object and marks the action ended after playback
 * stops plus endDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX.Cutscenes
{
    [HasRequirements]
    public class CutsceneAction_AudioPlay : CutsceneAction 
    {
        [Show]
        public AudioClip audioClip;

        [RequiredFromThis]
        [InlineAttribute(HideButton = true)]
        public AudioSource audioSource;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it makes sure an
        /// AudioSource exists and keeps it from playing on load.
        /// </summary>
        void Reset()
        {
            if (!GetComponent<AudioSource>())
            {
                gameObject.AddComponent<AudioSource>();
            }
            audioSource = GetComponent<AudioSource>();
            audioSource.playOnAwake = false;
        }
        public override void Begin()
        {
            started = true;
            if (!audioClip)
            {
                Debug.LogError("First Attach an audioClip to get a sound! Using default!");
                // The default clip is stored back into audioClip, so later runs reuse it without
                // logging again.
                audioClip = VELRALIX_Defaults.ii.audioDefaults["Default"];
            }
            audioSource.clip = audioClip;
            StartCoroutine(IBegin());
        }
        IEnumerator IBegin()
        {
            audioSource.Play();
            // Polling every 0.1 s means ended is set up to 0.1 s after the sound stops, before
            // endDelay is added.
            while (audioSource.isPlaying)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if(endDelay>0)
            {
                yield return new WaitForSeconds(endDelay);
            }
            End();
        }
        public override void End()
        {
            ended = true;
        }
    }

}
