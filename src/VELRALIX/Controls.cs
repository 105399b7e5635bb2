/*
 * Holds player input settings on a scene component reached through ii, which finds the first
 * Controls in the scene and caches it.
 */
using UnityEngine;

namespace VELRALIX
{
    public class Controls : MonoBehaviour
    {
        public InputType inputType;
        public ActorActions RightClickAction;
        public bool leftClickSkipSpeech;

        static Controls _ii = null;
        public static Controls ii
        {
            get
            {
                if (_ii == null)
                {
                    _ii = (Controls)FindObjectOfType(typeof(Controls));
                }
                return _ii;
            }
        }

    }
}
