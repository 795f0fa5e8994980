/// <summary>
/// Declares platform callbacks; login, pay, switch and update-check results arrive as strings.
/// </summary>
interface IPlatCallBack
{
    void LoginCallBack(string loginResult);

    void PayCallBack(string payResult);

    void QuitCallBack();

    void ResumeCallBack();

    void SwitchCallBack(string switchResult);

    void CheckUpdateCallBack(string isNeedUpdate);
}
