/*
 * Tutorial displays: Init takes a config and an event, and returns success.
 */
namespace tutorial
{
    public interface IDisplay
    {
        void DeInit();
        bool Init(TutorialItemConfig conf, EventBase e);
        void Show();


    }
}
