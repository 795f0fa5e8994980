/*
 * Holds a Trigger(string) handler whose body ignores the message.
 */
using UnityEngine;
class FxAniEvent
{
    public void Trigger(string str)
    {
    }
}
