/*
 * Lists sprite library backends; TK2D is 0, the default value.
 */
namespace dalmetor
{
    public enum LibraryType
    {
        TK2D,
        Native2D,
        SmoothMove2D
    }
}
