/*
 * Exposes one scene AudioManager through a static accessor, along with the AudioSource assigned to
 * it.
 */
using UnityEngine;
using Vexe.Runtime.Types;


namespace VELRALIX
{
    [DefineCategory("Status", "Events", "Setup")]
    public class AudioManager : Vexe.Runtime.Types.BaseBehaviour
    {

        public AudioSource audioSource;
        private static AudioManager _ii = null;
        public static AudioManager ii
        {
            get
            {
                // The scene is searched only while the cache is null, so a destroyed instance
                // triggers a fresh lookup.
                if (_ii == null)
                {
                    _ii = (AudioManager)FindObjectOfType(typeof(AudioManager));
                }

                return _ii;
            }
        }
        
        public void PlaySound()
        {
        }
    }
}
