/*
 * Declares the platform layer: UID access, login steps, payment, toolbar, pause and quit, update
 * checks and notifications. The Set...CallBack methods register Action delegates; pay results are
 * typed PlatConfig.PayResult, while login and switch results are strings.
 */
using System;

interface IPlatFuncs
{
    
    string GetUID();
    void SetUID(string uid);

    bool isPlat();
    string GetPlatName();

    int GetPlatPayConfig();
    void LoginPlat();
    void LoginServer();
    void LoginGame();
    bool isLogined();

    /// <summary>
    /// Takes the good ID, count and amount as ints, plus a name and description; Pay and SecPay
    /// take a payID string.
    /// </summary>
    void SetPay(int goodID, int count, int amount, string goodName, string goodDesc);
    bool IsNeedPayID();
    void Pay(string payID);

    void PlatLoginResp(string loginResp);

    void ShowToolBar(bool isShow);
    bool isShowToolBarButton();

    void Pause();
    void Quit();

    void SetPayCallBack(Action<PlatConfig.PayResult> PayCallBack);
    void SetLoginCallBack(Action<string> loginCallBack);
    void SetSwitchCallBack(Action<string> switchCallBack);
    void SetResumeCallBack(Action resumeCallBack);
    void SetQuitCallBack(Action quitCallBack);

    void CheckUpdate();

    void RoleLogin();
    void CreateRole();

    /// <summary>
    /// delayMills is passed as a string, not a number.
    /// </summary>
    void ScheduleNotification(string delayMills, string notiID, string title, string message);

    void Players_level(int Not_upgrade, int Have_upgrade);

    void SecPay(string payID);

    
}
