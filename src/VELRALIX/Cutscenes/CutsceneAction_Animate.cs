/*
 * Plays a list of Animator states with staggered starts and marks the action ended once every
 * animation has left its state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace VELRALIX.Cutscenes
{
    public class CutsceneAction_Animate : CutsceneAction
    {
        public List<CutsceneAnimation> animations;
        private int animationsEnded;
        public override void Begin()
        {

            ended = false;
            StartCoroutine(IBegin());
        }
        public override void End()
        {  
            // Resetting the counter lets the action run again, since IBegin compares it with
            // animations.Count.
            animationsEnded = 0;
            ended = true;
        }
        /// <summary>
        /// Start delays add up. With animation delays of 1 and 2 and an action startDelay of 0.5,
        /// the first plays at 1.5 s and the second at 3.5 s (1 + 2 + 0.5).
        /// </summary>
        IEnumerator IBegin()
        {
            foreach(CutsceneAnimation anim in animations)
            {
                yield return new WaitForSeconds(anim.startDelay);
                StartCoroutine(AnimateCutsceneAnimation(anim));
            }
            while (animationsEnded < animations.Count)
            {
                yield return new WaitForSeconds(0.1f);
            }
            End();
        }
        IEnumerator AnimateCutsceneAnimation(CutsceneAnimation anim)
        {
            yield return new WaitForSeconds(startDelay);
            anim.Play();
            yield return new WaitForSeconds(0.1f);
            
            yield return new WaitForEndOfFrame();
            AnimatorClipInfo[] clip = anim.animator.GetCurrentAnimatorClipInfo(0);
            // An animation counts as finished once layer 0's current clip name differs from
            // stateName, so a state whose clip has another name finishes on the first check.
            while (anim.stateName == clip[0].clip.name)
            {
                yield return new WaitForSeconds(0.1f);
                clip = anim.animator.GetCurrentAnimatorClipInfo(0);
                print(clip[0].clip.name);
            }
            animationsEnded++;
        }
    }

    [System.Serializable]
    public class CutsceneAnimation
    {
        public Animator animator;
        public string stateName;
        [Range(0f,60f)]
        public float startDelay;

        public void Play()
        {
            animator.Play(stateName);
        }

        public void Stop()
        {

        }
    }

}
