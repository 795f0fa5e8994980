/// <summary>
/// Picks the task frame's type; Clone makes a new holder with that type.
/// </summary>
class TaskFrameData : UIData
{
    public TaskFrameData(TaskFrame.Type type) : base(FrameID.TASK_FRAME)
    {
        Type = type;
    }

    public TaskFrame.Type Type { get; set; }

    public override UIData Clone()
    {
        return new TaskFrameData(Type);
    }
}
