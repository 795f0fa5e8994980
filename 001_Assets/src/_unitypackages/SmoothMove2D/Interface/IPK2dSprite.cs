/*
 * Declares sprite selection by int ID or name, and loading with a callback.
 */
using System;
using UnityEngine;

namespace dalmetor
{
    public interface Ipk2dSprite
    {
        void SetSprite(int spriteId);
        void SetSprite(string spriteName);
        void Load(string collectName, string spriteName, Action callback);
    }
}
