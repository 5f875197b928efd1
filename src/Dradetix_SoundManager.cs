using UnityEngine;

public class Dradetix_SoundManager : MonoBehaviour {
    public static Dradetix_SoundManager instance;

    [Header("[Sound]")]
    public AudioSource _audioSource;
    public AudioClip _successSnd;
    public AudioClip _hintSnd;

    private void Awake() {
        instance = this;
    }

    public void SuccessSnd() {
        _audioSource.PlayOneShot(_successSnd);
    }

    public void HintSnd() {
        _audioSource.PlayOneShot(_hintSnd);
    }
}
