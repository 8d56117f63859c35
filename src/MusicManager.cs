using UnityEngine;

/// <summary>
/// Background music, kept across scenes; a second one arriving with a scene removes itself. Plays
/// while music is on in the preferences, at the stored volume.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
    private static MusicManager instance;
    private AudioSource _audioSource;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        _audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        if (instance != this)
        {
            return;
        }
        SetVolume(PlayerPrefsManager.Volume);
        MusicChanged(PlayerPrefsManager.Music);
    }

    public void MusicChanged(bool isOn)
    {
        if (!isOn)
        {
            _audioSource.Stop();
        }
        else if (!_audioSource.isPlaying)
        {
            _audioSource.Play();
        }
    }

    public void SetVolume(float volume)
    {
        _audioSource.volume = volume;
    }
}
