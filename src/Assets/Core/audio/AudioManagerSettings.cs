/*
 * Holds the audio settings asset: mixer groups, resource paths, auto-pause and music fade time as
 * serialized fields, plus music and sound volume and mute flags kept in PlayerPrefs. Each setter
 * stores its value and then rewrites all four persisted values. loadSettings has to run to read
 * them back, since the private fields otherwise start at full volume and unmuted.
 */
using UnityEngine;
using UnityEngine.Audio;


public class AudioManagerSettings : ScriptableObject {

    public AudioMixerGroup musicAudioMixerGroup;
    public AudioMixerGroup soundAudioMixerGroup;

    public string musicPath = "Audio/Music";
    public string soundPath = "Audio/Sounds";
    public bool autoPause = true;

    public float musicFadeTime = 2.0f;

    
    [Range(0, 1)]
    private float _volumeMusic = 1.0f;

    [Range(0, 1)]
    private float _volumeSound = 1.0f;

    private bool _mutedMusic = false;
    private bool _mutedSound = false;

    /// <summary>
    /// Writes all four values at once; PlayerPrefs.Save is not called here, so the write to disk
    /// follows Unity's own timing.
    /// </summary>
    public void saveSettings() {
        PlayerPrefs.SetFloat("AudioManagerSettings_volumeMusic", _volumeMusic);
        PlayerPrefs.SetFloat("AudioManagerSettings_volumeSound", _volumeSound);

        PlayerPrefs.SetInt("AudioManagerSettings__mutedMusic", _mutedMusic ? 1 : 0);
        PlayerPrefs.SetInt("AudioManagerSettings__mutedSound", _mutedSound ? 1 : 0);
    }

    public void loadSettings() {
        // Keys missing from PlayerPrefs yield volume 0.5 and unmuted, unlike the field
        // initializers of 1.0.
        _volumeMusic = PlayerPrefs.GetFloat("AudioManagerSettings_volumeMusic", 0.5f);
        _volumeSound = PlayerPrefs.GetFloat("AudioManagerSettings_volumeSound", 0.5f);

        // Mute flags are stored as ints, and only a stored 1 counts as muted.
        _mutedMusic = PlayerPrefs.GetInt("AudioManagerSettings__mutedMusic", 0) == 1;
        _mutedSound = PlayerPrefs.GetInt("AudioManagerSettings__mutedSound", 0) == 1;
    }

    public void setMusicVolume(float volume) {
        _volumeMusic = volume;
        saveSettings();
    }

    public float getMusicVolume() {
        return _volumeMusic;
    }

    public void setSoundVolume(float volume) {
        _volumeSound = volume;
        saveSettings();
    }

    public float getSoundVolume() {
        return _volumeSound;
    }

    public void setMusicMuted(bool mute) {
        _mutedMusic = mute;
        saveSettings();
    }
    
    public bool getMusicMuted() {
        return _mutedMusic;
    }


    public void setSoundMuted(bool mute) {
        _mutedSound = mute;
        saveSettings();
    }

    public bool getSoundMuted() {
        return _mutedSound;
    }

}
