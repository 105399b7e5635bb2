/*
 * Holds separate body and head Animator references on a BaseObject subclass.
 */
using UnityEngine;
namespace VELRALIX
{
    public class ActorMirror:BaseObject
    {
        public Animator bodyAnimator;
        public Animator headAnimator;
    }
}
