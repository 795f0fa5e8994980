/*
 * Turns a horizontal swipe over this widget into page callbacks. A press records the pointer
 * position. On release, a move of more than 100 pixels to the right fires onFront and one of more
 * than 100 to the left fires onNext.
 */
using UnityEngine;

public class ScrollPageListener : MonoBehaviour
{
    
    public delegate void VoidDelegate();

    public VoidDelegate onFront;//上一页
    public VoidDelegate onNext;//下一页

    Vector3 mousePos = Vector3.zero;

    void OnPress(bool pressed)
    {
        if (pressed == true)
        {            
            mousePos = Input.mousePosition;
        }  
        else
        {
            Vector3 tarPos = Input.mousePosition;
            float distanceX = tarPos.x - mousePos.x;

            // A move of 100 pixels or less either way, including a plain tap, fires neither
            // callback.
            if (distanceX > 100)
            {
                OnFront();
            }
            else if(distanceX < -100)
            {
                OnNext();
            }
        }
    }   

    void OnFront()
    {
        if (onFront != null)
        {
            onFront();
        }
    }

    void OnNext()
    {
        if (onNext != null)
        {
            onNext();
        }
    }
}
