/*
 * Manages audio through two AudioSources that it adds to its own GameObject: one for background
 * music and one for sound effects. The string overloads load clips from Resources under "Sound/"
 * and pass them to the clip overloads. Each source holds one clip at a time, so a new PlaySound
 * call cuts off the effect that is currently playing. The mute setters check the saved settings
 * first, and a saved mute flag forces mute whatever argument is passed.
 */
using UnityEngine;

public class SoundMgr : MonoSinglton<SoundMgr>
{
    private const string SOUND_PATH = "Sound/";

    private AudioSource bgmSource;
    private AudioSource soundSource;

    private bool _isBgmMute;
    private bool _isSountMute;

    /// <summary>
    /// True only when music and effects are both muted.
    /// </summary>
    public bool isMute { get { return _isBgmMute && _isSountMute; } }

    public override void Awake()
    {
        base.Awake();
        //bgm AudioSource的初始化
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.playOnAwake = false;
        // The mute fields are still false at this point, so both sources start unmuted.
        bgmSource.mute = _isBgmMute;
        //音效 AudioSource的初始化
        soundSource = gameObject.AddComponent<AudioSource>();
        soundSource.playOnAwake = false; //不自动播放
        soundSource.mute = _isSountMute;
    }

    public void PlayBGM(string file_path, float volume = 0.5f, bool loop = true)
    {
        // Prefixing is skipped for any path that contains "Sound/" anywhere. For example,
        // "bgm/main" becomes "Sound/bgm/main".
        if (!file_path.Contains(SOUND_PATH))
        {
            file_path = SOUND_PATH + file_path;
        }

        //通过Resouces加载，和图片加载方式一样，但是不需要指定父节点和位置
        AudioClip audioClip = Resources.Load<AudioClip>(file_path);

        // A missing clip is logged, and the music that is already playing keeps going.
        if (null == audioClip)
        {
            Debug.Log("Audio Clip id Null,path = " + file_path);
            return;
        }

        PlayBGM(audioClip, volume, loop);

    }

    public void PlayBGM(AudioClip audioClip, float volume = 0.5f, bool loop = true)
    {
        bgmSource.clip = audioClip;

        bgmSource.volume = volume;

        bgmSource.loop = loop;

        //播放背景音乐
        bgmSource.Play();
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="file_path">文件路径</param>
    /// <param name="volume">声音音量</param>
    /// <param name="loop">是否循环</param>
    public void PlaySound(string file_path, float volume = 1, bool loop = false)
    {
        if (!file_path.Contains(SOUND_PATH))
        {
            file_path = SOUND_PATH + file_path;
        }

        //通过Resouces加载，和图片加载方式一样，但是不需要指定父节点和位置
        AudioClip audioClip = Resources.Load<AudioClip>(file_path);

        if (null == audioClip)
        {
            Debug.Log("Audio Clip id Null,path = " + file_path);
            return;
        }

        PlaySound(audioClip, volume, loop);
    }

    public bool isBgmMute { get { return _isBgmMute; } }

    /// <summary>
    /// 设置背景音乐静音
    /// </summary>
    public void SetBgmMute(bool isMute)
    {
        // If BgmMute is set in the saved data, SetBgmMute(false) still leaves the music muted.
        if(MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().BgmMute)
        {
            _isBgmMute = true;
        }
        else
        {
            _isBgmMute = isMute;
        }
        bgmSource.mute = _isBgmMute;
    }

    public bool isSoundMute { get { return _isSountMute; } }

    public void SetSountMute(bool isMute)
    {
        if (MonoSinglton<GameManager>.Instance.GetFixSaveDataPart1().SoundMute)
        {
            _isSountMute = true;
        }
        else
        {
            _isSountMute = isMute;
        }
        soundSource.mute = _isSountMute;
    }

    public void PlaySound(AudioClip audioClip, float volume = 1, bool loop = false)
    {
        // Replacing the clip and calling Play restarts this single source.
        soundSource.clip = audioClip;

        soundSource.volume = volume;

        soundSource.loop = loop;

        soundSource.Play();
    }
}
