/// <summary>
/// Base timer event; TriggerEvent does nothing unless it is overridden.
/// </summary>
public class TimerEvent
{
    public virtual void TriggerEvent()
    { }
}
