/*
 * Plays a one-shot audio clip at a world position only when the sound preference is on, using the
 * stored volume.
 */
using UnityEngine;

namespace Assets
{
    public class SoundHelper
    {
        public static void PlayClipAtPoint(AudioClip audioClip, Vector3 position)
        {
            if (PlayerPrefsManager.Sound)
            {
                AudioSource.PlayClipAtPoint(audioClip, position, PlayerPrefsManager.Volume);
            }
        }
    }
}
