/*
 * Returns the CALVANIXMgr component on this GameObject as IPlatFuncs.
 */
using UnityEngine;

/// <summary>
/// 获取平台相关的类。
/// </summary>
class GetPlatFunc:MonoBehaviour
{
    public IPlatFuncs Get()
    {
        return gameObject.GetComponent<CALVANIXMgr>();
    }
}
