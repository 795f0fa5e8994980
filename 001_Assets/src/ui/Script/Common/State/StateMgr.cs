/*
 * Registers one instance per StateID and forwards the frame callbacks to whichever is active.
 * SetActive runs the old state's Exit before the new one's Enter. Connection events only set
 * flags, which Update delivers to the active state after its own Update, so they reach it inside
 * Update rather than at the moment they are reported.
 */
using System.Collections.Generic;

internal class StateMgr
{
    private Dictionary<StateID, IState> stateDic = new Dictionary<StateID, IState>();
    private StateID activedID;

    private bool _onConnected = false;
    private bool _onDisConnected = false;

    public IState ActivedState
    {
        get { return (stateDic.ContainsKey(activedID)) ? stateDic[activedID] : null; }
    }

    public IState GetState(StateID id)
    {
        if (stateDic.ContainsKey(id))
        {
            return stateDic[id];
        }

        return null;
    }

    public void Init()
    {
        // Init must run once, since a second call throws on the repeated keys. UNKNOWN is
        // registered so DeInit has a state to switch to.
        stateDic.Add(StateID.UNKNOWN, new BaseState(StateID.UNKNOWN));
        stateDic.Add(StateID.TRANSLATE_STATE, new TranslateState());
        stateDic.Add(StateID.UPGRADE_STATIE, new UpgradeState());
        stateDic.Add(StateID.BOOT_STATE, new BootState());
        stateDic.Add(StateID.LOGIN_STATE, new LoginState());
        stateDic.Add(StateID.HALL_STATE, new HallState());
        stateDic.Add(StateID.BATTLE_STATE, new BattleState());
        stateDic.Add(StateID.BATTLE_PRE_LOAD_STATE, new BattlePreLoadState());
    }

    public void DeInit()
    {
        // Switching to UNKNOWN makes the current state run Exit before the table is cleared;
        // afterwards ActivedState is null.
        SetActive(StateID.UNKNOWN);

        stateDic.Clear();
    }

    public void Update()
    {
        if (ActivedState != null)
        {
            ActivedState.Update();

            // Each flag is consumed once, so several reports between two Updates collapse into one
            // call; with no active state the flags stay set and wait.
            if (_onConnected)
            {
                _onConnected = false;
                ActivedState.OnConnected();
            }

            if (_onDisConnected)
            {
                _onDisConnected = false;
                ActivedState.OnDisConnected();
            }
        }
    }

    public void FixedUpdate()
    {
        if (ActivedState != null)
        {
            ActivedState.FixedUpdate();
        }
    }

    public void LateUpdate()
    {
        if (ActivedState != null)
        {
            ActivedState.LateUpdate();
        }
    }

    public void OnGUI()
    {
        if (ActivedState != null)
        {
            ActivedState.OnGUI();
        }
    }

    public IState SetActive(StateID id)
    {
        // An unregistered id leaves the current state untouched.
        if (!stateDic.ContainsKey(id))
        {
            Logger.LogError("enter unregistered state, id=" + id);
            return null;
        }

        // Activating the id that is already active still calls Exit and then Enter on the same
        // object.
        if (ActivedState != null) ActivedState.Exit();

        activedID = id;
        ActivedState.Enter();

        return ActivedState;
    }

    public void OnConnected()
    {
        _onConnected = true;
    }

    public void OnDisConnected()
    {
        _onDisConnected = true;
    }
}
