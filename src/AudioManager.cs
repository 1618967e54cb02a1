using UnityEngine;

/// <summary>
/// Volumes come from PlayerPrefs and are written back by SaveSetting. There is no sound device
/// here, so a sound effect is written to the log.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public float m_bgmVolume = 1f;
    public float m_sfxVolume = 1f;

    protected override void init()
    {
        base.init();
        m_bgmVolume = PlayerPrefs.GetFloat("BGMVolume", m_bgmVolume);
        m_sfxVolume = PlayerPrefs.GetFloat("SFXVolume", m_sfxVolume);
    }

    public void SetBGMVolume(float volume)
    {
        m_bgmVolume = volume;
    }

    public void SetSFXVolume(float volume)
    {
        m_sfxVolume = volume;
    }

    public void SaveSetting()
    {
        PlayerPrefs.SetFloat("BGMVolume", m_bgmVolume);
        PlayerPrefs.SetFloat("SFXVolume", m_sfxVolume);
    }

    public void PlaySoundEffect(Audio audio)
    {
        Debug.Log("Sound: " + audio);
    }
}
