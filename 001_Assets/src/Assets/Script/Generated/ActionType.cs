/*
 * Tutorial action kinds, with None first as the default value 0.
 */
namespace tutorial
{
    public enum ActionType
    {
        None,
        ClickButton,
        EndStory,  //剧情结束形式的教学
        ClickAnyPlace,
    }
}
