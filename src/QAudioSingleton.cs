/*
 * Keeps a looping music source and a one-shot effect source on this object, builds a table from a
 * name to a clip out of the public static fields of AudioPath, and plays effects by that name.
 * Init and UpdateAudioSet both use the sources that Awake adds, and Init ends by applying the mute
 * settings from QGameSetupSingleton.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 音频管理
/// </summary>
public class QAudioSingleton : MonoSingleton<QAudioSingleton>
{
    /// <summary>
    /// 所有音效, key是AudioName
    /// </summary>
    private Dictionary<string, AudioClip> _dicAllClip = new Dictionary<string, AudioClip>();

    private AudioSource _musicSource;
    private AudioSource _effectSource;

    private void Awake()
    {
        _musicSource = gameObject.AddComponent<AudioSource>();
        _musicSource.loop = true;
        _effectSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// 加载AudioPath里的所有音效, AudioName是路径的最后一段
    /// </summary>
    public void Init()
    {
        foreach (FieldInfo item in typeof(AudioPath).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            string _path = item.GetValue(null).ToString();
            // The key is the text after the last slash, so "Audio/Click" gives "Click"; a path
            // with no slash keeps its whole text, and two paths with the same last segment leave
            // only the later clip.
            _dicAllClip[_path.Substring(_path.LastIndexOf('/') + 1)] = Resources.Load<AudioClip>(_path);
        }
        UpdateAudioSet();
    }

    /// <summary>
    /// 按设置开关音乐和音效
    /// </summary>
    public void UpdateAudioSet()
    {
        _musicSource.mute = !Singleton<QGameSetupSingleton>.Instance.SoundMusic;
        _effectSource.mute = !Singleton<QGameSetupSingleton>.Instance.SoundEffect;
    }

    /// <summary>
    /// 播放一次音效, 音效关闭时不播放
    /// </summary>
    public void PlayerEffectAudio(string _Name, float _Volume)
    {
        if (Singleton<QGameSetupSingleton>.Instance.SoundEffect && _dicAllClip.ContainsKey(_Name))
        {
            _effectSource.PlayOneShot(_dicAllClip[_Name], _Volume);
        }
    }
}
