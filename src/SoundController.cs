using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the menu music and the sound effects. Both volumes are kept in PlayerPrefs, so the
/// settings sliders show them again at the next start.
/// </summary>
public class SoundController : MonoBehaviour {
    public enum SoundType { MainMenu, Click }

    /// <summary>
    /// Pairs one sound type with its clip in the inspector.
    /// </summary>
    [System.Serializable]
    public class Sound {
        public SoundType type;
        public AudioClip clip;
    }

    private static SoundController _instance;
    [HideInInspector]
    public float soundVolume;
    [HideInInspector]
    public float musicVolume;
    public List<Sound> sounds;
    public AudioSource musicSource;
    private List<AudioSource> soundList = new List<AudioSource>();

    public static SoundController Instance {
        get {
            if(!_instance) {
                _instance = FindObjectOfType<SoundController>();
            }
            return _instance;
        }
    }

    void Awake() {
        soundVolume = PlayerPrefs.GetFloat("SoundVolume", 1f);
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
    }

    public void SetSoundVolume(float volume) {
        soundVolume = volume;
        PlayerPrefs.SetFloat("SoundVolume", volume);
    }

    public void SetMusicVolume(float volume) {
        musicVolume = volume;
        musicSource.volume = volume;
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    public void PlayMusic(SoundType type) {
        musicSource.clip = GetClip(type);
        musicSource.loop = true;
        musicSource.volume = musicVolume;
        musicSource.Play();
    }

    /// <summary>
    /// Plays once on a listed AudioSource that has finished, or on a new one added to the sound
    /// list.
    /// </summary>
    public void PlaySound(SoundType type) {
        AudioSource source = soundList.Find(s => s && !s.isPlaying);
        if (!source) {
            source = gameObject.AddComponent<AudioSource>();
            soundList.Add(source);
        }
        source.clip = GetClip(type);
        source.volume = soundVolume;
        source.Play();
    }

    /// <summary>
    /// Stops every listed sound effect and forgets it, so sounds of a scene left behind do not
    /// carry on into the menu. The music is left playing.
    /// </summary>
    public void ClearSoundList() {
        for (int i = 0; i < soundList.Count; i++) {
            if (soundList[i]) {
                soundList[i].Stop();
            }
        }
        soundList.Clear();
    }

    AudioClip GetClip(SoundType type) {
        Sound sound = sounds.Find(s => s.type == type);
        return sound != null ? sound.clip : null;
    }
}
