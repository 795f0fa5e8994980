/// <summary>
/// Command handler class with only an empty default constructor.
/// </summary>
public class PlatCmder
{
    public PlatCmder() { }
}
