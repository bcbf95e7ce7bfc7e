/*
 * Keeps one globally reachable instance that plays looping music through bgmSource and short
 * effects either through sfxSource or through spawned copies of soundFXObject. Start loops
 * startMusicClip right away, and other scripts later swap or stop the track through Instance,
 * checking it for null because it is cleared when the registered object is destroyed.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource bgmSource;
    public AudioSource sfxSource;

    [SerializeField] AudioSource soundFXObject;

    public AudioClip startMusicClip;

    public static AudioManager Instance { get; private set; }

    private void Awake()
    {
        // The first instance to wake claims Instance, and a later one leaves it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        // Only the registered instance clears it, so destroying a second copy keeps the live
        // reference.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Start()
    {
        PlayAudio(startMusicClip, true);
    }

    public void PlayAudio(AudioClip audioClip, bool isLoop)
    {
        if (audioClip != null)
        {
            bgmSource.clip = audioClip;
            bgmSource.loop = isLoop;
            bgmSource.Play();
        }
    }

    public void PlayAudioIfNoPlaying(AudioClip audioClip, bool isLoop)
    {
        // Clips are compared by name, so the same track is not restarted even if its playback has
        // stopped.
        if (audioClip != null && (bgmSource.clip == null || audioClip.name != bgmSource.clip.name))
        {
            bgmSource.clip = audioClip;
            bgmSource.loop = isLoop;
            bgmSource.Play();
        }
    }

    public void PlayAudioShot(AudioClip audioClip)
    {
        sfxSource.PlayOneShot(audioClip);
    }

    public void PlaySoundFXClip(AudioClip audioClip, Vector3 position)
    {
        // Each call spawns its own source at the given position and destroys it after the clip's
        // length, so overlapping effects don't cut each other off.
        AudioSource audioSource = Instantiate(soundFXObject, position, Quaternion.identity);
        audioSource.PlayOneShot(audioClip);
        Destroy(audioSource.gameObject, audioClip.length);
    }

    public void StopAudio()
    {
        bgmSource.Stop();
        // With the clip cleared, the next PlayAudioIfNoPlaying call starts any non-null clip.
        bgmSource.clip = null;
        bgmSource.loop = false;
    }
}
