/*
 * Controls game audio through an AudioMixer and a single AudioSource. Music and sound toggles are
 * loaded from PlayerPrefs in Initialize and saved again on every change. Each toggle is applied by
 * setting an exposed mixer parameter either to a configured level or to -80 dB. The property
 * setters and all play methods throw until Initialize has marked the manager Ready. Clips are
 * played with PlayOneShot, so they overlap instead of cutting each other off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : AbstractComponentManager {
    private const string MUSIC_VOLUME = "MusicVolume";
    private const string SOUNDS_VOLUME = "SoundsVolume";
    private const string MUSIC_IS_ON = "MUSIC_IS_ON";
    private const string SOUNDS_IS_ON = "SOUNDS_IS_ON";

    /// <summary>
    /// Mixer level in dB used for music when it is on.
    /// </summary>
    [SerializeField]
    private float maxMusicDb = -5.0f;
    [SerializeField]
    private AudioMixer masterMixer;
    /// <summary>
    /// Sound level in dB when on; it has no initializer, so it is 0 unless set in the Inspector.
    /// </summary>
    [SerializeField]
    private float maxSoundsDb;

    private AudioSource audioSource;

    [SerializeField]
    private AudioClip clickSound;
    [SerializeField]
    private AudioClip startSound;
    [SerializeField]
    private AudioClip upgradeSoundHammer;
    [SerializeField]
    private AudioClip upgradeSoundDrill1;
    [SerializeField]
    private AudioClip upgradeSoundDrill2;
    [SerializeField]
    private AudioClip buyJetSound;

    private bool _musicOn;
    private bool _soundsOn;

    /// <summary>
    /// Assigning applies the mixer level at once and writes the choice to PlayerPrefs.
    /// </summary>
    public bool musicOn {
        get { return _musicOn; }
        set {
            if(_currentState != ManagerStates.Ready) throw new System.Exception("Audio manager is not ready yet.");
            _musicOn = value;
            EnableMusic(_musicOn);
        }
    }
    public bool soundsOn {
        get { return _soundsOn; }
        set {
            if(_currentState != ManagerStates.Ready) throw new System.Exception("Audio manager is not ready yet.");
            _soundsOn = value;
            EnableSounds(_soundsOn);
        }
    }

    public override void Initialize(System.Action callback) {
        if(_currentState == ManagerStates.NotInitialize) {
            _currentState = ManagerStates.Initialization;

            // Reuses an AudioSource already on this object or adds one, so the play methods always
            // have a source.
            audioSource = GetComponent<AudioSource>();
            if(audioSource == null) {
                audioSource = gameObject.AddComponent<AudioSource>();
            }

            // Defaults to on when nothing is saved; EnableMusic then writes the value, so the key
            // exists after the first run.
            _musicOn = true;
            if(PlayerPrefs.HasKey(MUSIC_IS_ON)) {
                _musicOn = (PlayerPrefs.GetInt(MUSIC_IS_ON) == 1);
            }
            EnableMusic(_musicOn);


            _soundsOn = true;
            if(PlayerPrefs.HasKey(SOUNDS_IS_ON)) {
                _soundsOn = (PlayerPrefs.GetInt(SOUNDS_IS_ON) == 1);
            }
            EnableSounds(_soundsOn);

            _currentState = ManagerStates.Ready;
            Debug.Log("Audio manager is ready.");
            if(callback != null) callback();
        }
    }

    private void EnableMusic(bool isEnable) {
        if(isEnable) {
            SetMusic(maxMusicDb);
        } else {
            // -80 dB is the bottom of Unity's mixer volume range, which effectively mutes the
            // group without touching the source.
            SetMusic(-80f);
        }
        PlayerPrefs.SetInt(MUSIC_IS_ON, isEnable ? 1 : 0);
    }

    private void EnableSounds(bool isEnable) {
        if(isEnable) {
            SetSound(maxSoundsDb);
        } else {
            SetSound(-80f);
        }
        PlayerPrefs.SetInt(SOUNDS_IS_ON, isEnable ? 1 : 0);
    }

    private void SetMusic(float musicLevel) {
        // The name must match a parameter exposed on the mixer asset for the level to change.
        masterMixer.SetFloat(MUSIC_VOLUME, musicLevel);
    }
    private void SetSound(float soundLevel) {
        masterMixer.SetFloat(SOUNDS_VOLUME, soundLevel);
    }

    public void PlaySound(AudioClip sound) {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Audio manager is not ready yet.");
        audioSource.PlayOneShot(sound);
    }

    public void PlayClickSound() {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Audio manager is not ready yet.");
        audioSource.PlayOneShot(clickSound);
    }

    public void PlayStartSound() {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Audio manager is not ready yet.");
        audioSource.PlayOneShot(startSound);
    }

    public void PlayUpgradeSound() {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Audio manager is not ready yet.");
        StartCoroutine(UpgradeSoundCoroutine());
    }

    /// <summary>
    /// Hammer and first drill start together at 0 s, a hammer follows at 0.4 s, then hammer and
    /// second drill at 0.8 s.
    /// </summary>
    IEnumerator UpgradeSoundCoroutine() {
        audioSource.PlayOneShot(upgradeSoundHammer);
        audioSource.PlayOneShot(upgradeSoundDrill1);
        yield return new WaitForSeconds(0.4f);
        audioSource.PlayOneShot(upgradeSoundHammer);
        yield return new WaitForSeconds(0.4f);
        audioSource.PlayOneShot(upgradeSoundHammer);
        audioSource.PlayOneShot(upgradeSoundDrill2);
    }

    public void PlayBuySound() {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Audio manager is not ready yet.");
        audioSource.PlayOneShot(buyJetSound);
    }
}
