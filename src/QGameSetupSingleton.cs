/// <summary>
/// 设置管理
/// </summary>
public class QGameSetupSingleton : Singleton<QGameSetupSingleton>
{
    /// <summary>
    /// Both flags start true. Each setter stores the new value first and then calls UpdateMusicSet,
    /// so the audio singleton reapplies settings at once.
    /// </summary>
    private bool _music = true;
    public bool SoundMusic
    {
        get { return _music; }
        set
        {
            _music = value;
            UpdateMusicSet();
        }
    }
    private bool _effect = true;
    public bool SoundEffect
    {
        get { return _effect; }
        set
        {
            _effect = value;
            UpdateMusicSet();
        }
    }
    private QGameSetupSingleton()
    {

    }
    /// <summary>
    /// Init pushes the default flags to the audio singleton once, before any setter has run.
    /// </summary>
    public void Init()
    {
        UpdateMusicSet();
    }
    /// <summary>
    /// 更新音乐设置
    /// </summary>
    private void UpdateMusicSet()
    {
        MonoSingleton<QAudioSingleton>.Instance.UpdateAudioSet();
    }
}
