/*
 * Runs as the single persistent root object of the game. Awake stores the instance, keeps its
 * GameObject across scene loads and calls Init. Init starts the resource, crash, exception, audio
 * and engine systems, then the subsystem managers held in the fields. The static properties hand
 * those managers out through the stored instance, so they work only after Awake and until
 * OnDestroy; aTimer is the exception, because it lives in a static field. Unity's per-frame
 * callbacks pass on to the managers in a fixed order, state first, and on quit DeInit tears down
 * state, UI, scene, hints, the server connection and resources.
 */
using System;
using UnityEngine;
using UnityFramework;
using UnityFramework.Resource;
using tutorial;
using dalmetor;

class App : MonoBehaviour
{
    private static App _instance = null;
    private System.Boolean _running = false;

    private ClockMgr _clock = new ClockMgr();
    private PropMgr _prop = new PropMgr();
    private RPCMgr _rpc = new RPCMgr();
    private StateMgr _state = new StateMgr();
    private AudioMgr _audio = new AudioMgr();
    private SceneMgr _scene = new SceneMgr();
    private UIMgr _ui = new UIMgr();
	private PlayBackMgr m_playback = new PlayBackMgr();
    /// <summary>
    /// Static, unlike the other managers, so aTimer works even when no App instance exists.
    /// </summary>
    private static TimerMgr _timerMgr = new TimerMgr() ;
    private GameHintManager _hintManager = new GameHintManager();
    private UpgradeManager _upgrade = new UpgradeManager();
    public tk2dCamera[] Cameras;
    public tk2dCamera tk2dBossFrameCam;
    public GameObject BattleScene;

    /// <summary>
    /// Filled in Init from a GraphicsResMgr component on this same GameObject; it is null before
    /// Init.
    /// </summary>
    public GraphicsResMgr _GraphicsMgr = null;
    private PlatMgr _platMgr = new PlatMgr() ;
    private FirstBattlePrepareMgr _firstBattleMgr = new FirstBattlePrepareMgr() ;
    
    private NotificationCenter _notiCenter = new NotificationCenter();

    private App()
    {
    }

    public static App Instance { get { return _instance; } }
    public bool IsRunning { get { return _running; } }
    public static ClockMgr Clock { get { return _instance._clock; } }
    public static RPCMgr RPC { get { return _instance._rpc; } }
    public static PropMgr Prop { get { return _instance._prop; } }
    public static StateMgr State { get { return _instance._state; } }
	public static AudioMgr Audio { get { return _instance._audio; } }
    public static SceneMgr Scene { get { return _instance._scene; } }
    public static UIMgr UI { get { return _instance._ui; } }
	public static PlayBackMgr Playback { get { return _instance.m_playback; } }
	public static GameHintManager  HintManager { get { return _instance._hintManager; } }
	public static UpgradeManager  Upgrade { get { return _instance._upgrade; } }
    public static GraphicsResMgr GraphicsMgr { get { return _instance._GraphicsMgr ; } }
    public static PlatMgr PlatMgr { get { return _instance._platMgr; } }
    public static FirstBattlePrepareMgr FirstBattleMgr { get { return _instance._firstBattleMgr; } }
    public static TimerMgr aTimer
    {
        get { return _timerMgr; }
    }

    private void Init()
    {
        UFResource.SetDebug(false);

        // On the Windows player the game keeps running while unfocused; the frame rate is capped
        // at 45 on every platform.
        if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
            UnityEngine.Application.runInBackground = true;
        UnityEngine.Application.targetFrameRate = 45;

        UFResource.Init(String.Empty);
        CrashReporter.Init();
        ExceptionUI.Init();
        dalmetorSystem.Init();
        AudioMgr.Start();

        // The RPC connect and disconnect events are routed to the state manager before State.Init
        // runs. RPC here reads through _instance, which Awake sets just before calling Init.
        RPC.OnConnected = _state.OnConnected;
        RPC.OnDisConnected = _state.OnDisConnected;
        
        Scene.Init();
        UI.Init();
		
        State.Init();
        _hintManager.Init();
        _platMgr.Init();

        _GraphicsMgr = GetComponent<GraphicsResMgr>();
        Prop.Account.LoadSetting();
    }
    public static NotificationCenter NotiCenter { get { return _instance._notiCenter; } }
    private void DeInit()
    {
        // One failing teardown step skips the steps after it; the exception is only logged.
        try
        {
            State.DeInit();
            UI.DeInit();
            Scene.DeInit();
            _hintManager.DeInit();
			RPC.CloseServer();

            UFResource.DeInit();
        }
        catch (System.Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    private void Awake()
    {
        _instance = this;
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        Init();
    }

    private void Start()
    {
        // Start runs after every Awake, so the first state is entered only once Init has finished;
        // the screen is also kept from sleeping.
        State.SetActive(StateID.TRANSLATE_STATE);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
	
    private void OnDestroy()
    {
        _instance = null;
    }
    private void Update()
    {
        Clock.Update();
        RPC.Update();
        State.Update();
        UI.Update();
		m_playback.UpdateEx();
        AudioMgr.Update();

        // Timers advance by the frame's deltaTime in seconds.
        _timerMgr.Update(Time.deltaTime);
        
        // Each release of the primary mouse button is reported to the tutorial, whatever it landed
        // on.
        if (Input.GetMouseButtonUp(0))
        {
            TutorialManager.Get().OnAnyClick();
        }

        FirstBattleMgr.Update();

        NotiCenter.Update();
    }

    private void FixedUpdate()
    {
        State.FixedUpdate();
    }

    private void LateUpdate()
    {
        State.LateUpdate();
        UI.LateUpdate();
        
    }

    private void OnGUI()
    {
        State.OnGUI();
    }

    void OnLevelWasLoaded()
    {
        Scene.OnLevelWasLoaded();
    }

    void OnApplicationQuit()
    {
        DeInit();
    }

    void OnApplicationFocus(bool focusStat)
    {
        // Focus handling is skipped in the Windows and macOS editors. Regaining focus asks the
        // server to sync the player's time, and losing it saves the notifications.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            if (focusStat && RPC != null)
            {
                RPC.Remote.playerSyncTime();
            }
            if (!focusStat)
            {
                NotiCenter.SaveNotifications();
            }
        }
    }
}
