/*
 * Creates the platform object and reacts to its callbacks. PlatMgr.Init instantiates the prefab at
 * PLAT_OBJ_NAME and registers its own handlers on the BasePlatFunc component. It exposes both that
 * component and the IPlatFuncs returned by GetPlatFunc. The handlers close the loading frame on
 * unsuccessful payments, return the game to the login state on an account switch and quit on the
 * quit callback.
 */
using UnityEngine;
using System;

public class PlatConfig
{

    /// <summary>
    /// Pay callbacks parse result text by exact member name, so renaming a member changes which
    /// result strings are accepted.
    /// </summary>
    public enum PayResult
    {
        success,
        fail,
        cancel,
        none
    }

    public const string PLAT_OBJ_NAME = "NowPlat/PlatObj";
}


class PlatMgr
{
    public IPlatFuncs platFuc
    {
        get;
        private set;
    }

    public BasePlatFunc basePlatFuc
    {
        get;
        private set;
    }

    public void Init()
    {
        UnityEngine.Object tmp = Resources.Load(PlatConfig.PLAT_OBJ_NAME, typeof(UnityEngine.Object));

        // If the prefab is missing, both properties stay null.
        if (tmp != null)
        {
            GameObject platObj = (GameObject)UnityEngine.Object.Instantiate(tmp);
            // Instantiate appends "(Clone)" to the object name; restoring the prefab name keeps
            // the name that CALVANIXMgr.Init passes to the native side.
            platObj.name = tmp.name;

            BasePlatFunc basePlatFun = platObj.GetComponent<BasePlatFunc>();

            // Handlers are set on the BasePlatFunc component, so callbacks it raises reach the
            // private methods below.
            basePlatFun.SetLoginCallBack(OnPlatLoginCallBack);
            basePlatFun.SetPayCallBack(OnPlatPayCallBack);
            basePlatFun.SetSwitchCallBack(OnPlatSwitchCallBack);
            basePlatFun.SetResumeCallBack(OnPlatResumeCallBack);
            basePlatFun.SetQuitCallBack(OnPlatQuitCallBack);
            this.basePlatFuc = basePlatFun;

            this.platFuc = platObj.GetComponent<GetPlatFunc>().Get();
        }
    }

    private void OnPlatLoginCallBack(string uid)
    {
    }

    private void OnPlatPayCallBack(PlatConfig.PayResult payResult)
    {
        switch (payResult)
        {
            // Success keeps the loading frame open. Fail and cancel show text entries 702 and 703
            // and close it, and none only closes it.
            case PlatConfig.PayResult.success:
                break;
            case PlatConfig.PayResult.fail:
                MsgFrame.ActiveOK(TextConfig.dic[702].value, null);
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
            case PlatConfig.PayResult.cancel:
                MsgFrame.ActiveOK(TextConfig.dic[703].value, null);
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
            case PlatConfig.PayResult.none:
                App.UI.DeActive(FrameID.SLOADING_FRAME);
                break;
        }
    }

    /// <summary>
    /// Logs out, clears player and tutorial data, closes every frame except the hall frame and
    /// refreshes the stage and runestone frames. It then empties the hall UI stack and switches to
    /// the login state.
    /// </summary>
    private void OnPlatSwitchCallBack(string msg)
    {
        Debug.Log("OnPlatSwitchCallBack(" + msg + ")");
        //exit current login
        App.RPC.Remote.playerLogout();
        App.Prop.Clear();

        tutorial.Singleton<tutorial.TutorialManager>.Get().Clear();
        App.UI.HideHint(true);
        //goto login frame
        App.UI.DeActiveAll(new FrameID[] { FrameID.HALL_FRAME });
        StageInfoFrame stageInfoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
        stageInfoFrame.RefillIconAndRefesh();
        RunestoneFrame runestorFrame = App.UI.GetFrame(FrameID.RUNESTONE_FRAME) as RunestoneFrame;
        if (runestorFrame != null)
        {
            runestorFrame.SetReFillBag();
        }
        
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        hallState.UIStack.Clear();
        App.State.SetActive(StateID.LOGIN_STATE);
    }

    void OnPlatResumeCallBack()
    {

    }

    private void OnPlatQuitCallBack()
    {
        Application.Quit();
    }
}
