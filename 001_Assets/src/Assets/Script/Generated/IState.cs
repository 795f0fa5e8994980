/// <summary>
/// Declares a state with enter/exit, update hooks and connection events.
/// </summary>
interface IState
{
    void Enter();

    void Exit();

    void Update();

    void FixedUpdate();

    void LateUpdate();

    void OnGUI();

    void OnConnected();

    void OnDisConnected();
}
