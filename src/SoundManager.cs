using UnityEngine;

/// <summary>
/// Plays the game's sounds through one AudioSource. The clips are set in SoundID order.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private AudioClip[] _clips;

    void Awake()
    {
        instance = this;
    }

    public void PlaySound(SoundID id)
    {
        _audioSource.PlayOneShot(_clips[(int)id]);
    }
}
