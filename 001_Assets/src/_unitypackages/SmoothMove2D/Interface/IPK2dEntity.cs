/*
 * Declares initialisation from a bundle name with a completion callback.
 */
using System;

namespace dalmetor
{
    public interface Ipk2dEntity
    {
        void Init(String bundleName, Action finishLoadedHandler);
    }
}
