/*
 * Plays background music and one-shot sound effects through two AudioSources on a persistent
 * "Audio" object that Start creates, so Start must run before any playback takes effect. PlayBGM
 * and PlaySE load clips asynchronously through UFResource, and the callbacks ignore the result if
 * a source is missing or null. A new BGM replaces the current one by fading the old clip out over
 * 1 second and then fading the new one in over 3 seconds. Update restarts a looping BGM that has
 * stopped, and Clear tears the object down so Start can build it again.
 */
using tutorial;
using UnityEngine;
using System;
using UnityFramework.Resource;

// 声音管理
class AudioMgr
{
    // 背景音乐Source
    static AudioSource m_bgm;

    // BGM切换时淡入时间
    static float m_bgmFadeinTime = 3.0f;
    // BGM切换时淡出时间
    static float m_bgmFadeoutTime = 1.0f;

    // BGM是否循环
    static bool m_bBGMLoop = true;

    // SE声音播放Source
    static AudioSource m_se;

    // 缺省SE音量
    static float m_seVolume = 1.0f;

    // BGM新BGM是否成功设置并播放
    static bool m_bSetBGMClip;

    // BGM音量
    static float m_bgmVolume = 1.0f;

    /// <summary>
    /// Holds the component whose onTweenCompleted handler chains the fade-out of the old BGM to the
    /// fade-in of the new one.
    /// </summary>
    static itweenCompleteScript m_tweenScript;

	// 播放BGM
	// 如果未找到BGM文件,则静默
	public static void PlayBGM(string audioName)
	{
        // Looping is the default, so Update keeps restarting this track whenever it stops.
        PlayBGM(audioName,true);
	}

    // 播放BGM
    // 如果未找到BGM文件,则静默
    public static void PlayBGM(string audioName,bool isLoop)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }

        // The flag is stored before the asynchronous load finishes, so a later call can change the
        // loop mode for a clip that is still loading.
        m_bBGMLoop = isLoop;

        // ファイルがない場合は、エラーにしない
        UFResource.ReqAudio(ResPathManager.GetResPath(ResPathManager.AudioPath, audioName + ".bundle"),
            new OnReqAudioCallback(OnReqBGM));
    }

    // 停止BGM
    // 如果正在播放BGM,则停止
    public static void StopBGM()
    {
        if (m_bgm)
        {
            m_bgm.Stop();
            // Clearing the clip and m_bSetBGMClip stops Update from restarting the track, and it
            // makes a pending fade-out handler skip its fade-in.
            m_bgm.clip = null;
            m_bSetBGMClip = false;
        }
    }
	
	// 播放效果音
	// 如果未找到效果音文件,则静默
	public static void PlaySE(string audioName)
	{
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }

		// The one-argument form uses the default volume that SetSEVolume sets.
		PlaySE(audioName, m_seVolume);
	}

    // 播放效果音
    // 如果未找到效果音文件,则静默
    public static void PlaySE(string audioName, float volumeScale)
    {
        // ファイルがない場合は、エラーにしない
        UFResource.ReqAudio(ResPathManager.GetResPath(ResPathManager.AudioPath, audioName + ".bundle"),
            (sound) =>
            {
                // The source can be gone by the time the load completes, for example after Clear.
                if (m_se == null)
                {
                    return;
                }

                if (!m_se.enabled)
                {
                    return;
                }

                if (sound != null)
                {
                    // A volume scale at or near zero skips playback entirely instead of playing a
                    // silent shot.
                    if (Math.Abs(volumeScale) < float.Epsilon)
                    {
                        return;
                    }
                    // PlayOneShot lets several effects overlap on the single SE source.
                    m_se.PlayOneShot(sound, volumeScale);
                }
            });
    }

    // 音量を設定
    public static void SetBMGVolume(float volume)
    {
        // Only the target of the next fade-in reads this value, so a track that is already playing
        // keeps its volume.
        m_bgmVolume = volume;
    }

    // 音量を設定
    public static void SetSEVolume(float volume)
    {
        m_seVolume = volume;
    }

    // BGM再生のストップON/OFF
    public static void DisableBGM(bool flag)
    {
        // Passing true pauses and disables the BGM, and passing false re-enables it. When the
        // source is already in the requested state, the call does nothing.
        if (m_bgm.enabled == !flag)
        {
            return;
        }

        if (!flag)
        {
            m_bgm.enabled = !flag;

            if (!m_bgm.isPlaying)
            {
                // On resume, the kept clip fades in toward the source's current volume rather than
                // toward m_bgmVolume.
                FadeinPlayBGM(m_bgm.clip, m_bgmFadeinTime, m_bgm.volume);
            }
        }
        else
        {
            // The source is paused before it is disabled, so the clip stays assigned and can be
            // resumed.
            m_bgm.Pause();
            m_bgm.enabled = !flag;
        }
    }

    // 効果音再生のストップON/OFF
    public static void DisableSE(bool flag)
    {
        if (m_se.enabled == !flag)
        {
            return;
        }

        m_se.enabled = !flag;
    }

    // システムの立ち上がり時にの初期化
	public static void Start()
    {
        GameObject SoundObj = new GameObject("Audio");
        // The object survives scene loads, so the sources and the listener persist across scenes.
        GameObject.DontDestroyOnLoad(SoundObj);

        m_tweenScript = SoundObj.AddComponent<itweenCompleteScript>();

        AudioListener listener = SoundObj.AddComponent<AudioListener>();
        
        // Each source is created only when missing. A second Start without Clear still adds
        // another listener and tween script to a new object.
        if (m_bgm == null)
        {
            m_bgm = SoundObj.AddComponent<AudioSource>();
            // This loop setting is overwritten by m_bBGMLoop whenever FadeinPlayBGM starts a clip.
            m_bgm.loop = true;
            m_bgm.clip = null;
            m_bSetBGMClip = false;
            m_bgm.playOnAwake = false;
        }

        if (m_se == null)
        {
            m_se = SoundObj.AddComponent<AudioSource>();
            m_se.loop = false;
            m_se.clip = null;
            m_se.playOnAwake = false;
        }
    }

    // 更新
    public static void Update()
    {
        // ループ再生の場合、停止していれば再生し直す
        if (m_bgm && m_bgm.enabled && m_bSetBGMClip && !m_bgm.isPlaying && m_bBGMLoop)
        {
            m_bgm.Play();
        }
    }

    // クリア
    public static void Clear()
    {
        if (m_bgm != null)
        {
            // Both sources live on the same GameObject, so destroying it removes the SE source as
            // well. Nulling both references lets Start recreate them.
            GameObject.Destroy(m_bgm.gameObject);
        }
        m_bgm = null;
        m_se = null;
    }

    // BGMの読み込みイベント
    private static void OnReqBGM(AudioClip sound)
    {
        if (m_bgm == null)
        {
            return;
        }

        if (sound != null)
        {
            // Registers a reference to the loaded clip with UFResource before the clip is used.
            UFResource.AddResourceObjRef(sound);

            // If a clip is already assigned, the old track fades out first, and the tween's
            // completion handler then starts the new clip. Otherwise the new clip fades in
            // immediately.
            if (m_bgm.clip != null)
            {
                m_tweenScript = m_bgm.gameObject.GetComponent<itweenCompleteScript>();
                if (m_tweenScript == null)
                {
                    m_tweenScript = m_bgm.gameObject.AddComponent<itweenCompleteScript>();
                }
                
                iTween.AudioTo(m_bgm.gameObject, iTween.Hash(
                    "audiosource", m_bgm,
                    "volume", 0,
                    "time", m_bgmFadeoutTime,
                    "oncomplete", "oncomplete"
                ));

                // This handler replaces any earlier one, so when loads complete in quick
                // succession, the latest clip wins.
                m_tweenScript.onTweenCompleted = (go) =>
                {
                    // A StopBGM call during the fade-out clears the clip, which cancels the
                    // fade-in of the new track.
                    if (m_bgm.clip == null)
                    {
                        return;
                    }

                    FadeinPlayBGM(sound, m_bgmFadeinTime, m_bgmVolume);
                    // The handler removes itself so that later tweens on the object do not restart
                    // this clip.
                    m_tweenScript.onTweenCompleted = null; 
                };
            }
            else
            {
                FadeinPlayBGM(sound, m_bgmFadeinTime, m_bgmVolume);
            }
        }
    }

    // フェードインして、BGM音楽を再生する
	private static void FadeinPlayBGM(AudioClip clip, float length, float volume)
    {
        if (clip == null)
        {
            return;
        }

        // The clip is recorded even while the source is disabled, so DisableBGM(false) can later
        // resume it.
        m_bgm.clip = clip;
        m_bSetBGMClip = true;

        if (m_bgm.enabled)
        {
            m_bgm.loop = m_bBGMLoop;

            // A looping clip uses Play so that Update can restart it. A one-time clip uses
            // PlayOneShot and is not restarted, because Update checks m_bBGMLoop.
            if (m_bBGMLoop)
            {
                m_bgm.Play();
            }
            else 
            {
                m_bgm.PlayOneShot(clip);
            }

            // Volume drops to 0 right after playback starts, and the tween raises it to the target
            // over the given length. For example, with a target of 1.0 and a length of 3 s, the
            // track reaches about 0.5 at 1.5 s.
            m_bgm.volume = 0.0f;

            iTween.AudioTo(m_bgm.gameObject, iTween.Hash(
                "audiosource", m_bgm,
                "volume", volume,
                "time", length));
        }
    }

}
