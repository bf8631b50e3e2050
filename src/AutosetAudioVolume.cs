using UnityEngine;

/// <summary>
/// Copies the shared sound setting onto this AudioSource whenever enabled.
/// </summary>
public class AutosetAudioVolume : MonoBehaviour
{
    private void OnEnable()
    {
        if (X.i == null)
            return;
        var audioSource = GetComponent<AudioSource>();
        // Zero volume mutes and stops rather than playing silently; a later nonzero volume unmutes.
        if (X.i.soundVolume == 0)
        {
            audioSource.mute = true;
            audioSource.Stop();
            return;
        }
        audioSource.mute = false;
        audioSource.volume = X.i.soundVolume;
    }
}
