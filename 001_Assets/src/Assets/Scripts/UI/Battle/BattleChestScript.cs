/*
 * Holds a chest's animation and chest objects, its item icon and a listener. Setting IsBack writes
 * one rotation value to this transform, the item icon and the chest object.
 */
using UnityEngine;

public class BattleChestScript : MonoBehaviour
{
    public GameObject AnimObj;
    public GameObject ChestObj;
    public ItemIconScript ItemIcon;
    public UIEventListener Listener;

    private bool _isBack = false;
    public bool IsBack { 
        get
        {
            return _isBack;
        }
        set
        {
            _isBack = value;
            // The setter dereferences ItemIcon and ChestObj, so both must be assigned before
            // IsBack is first set.
            transform.localRotation = new Quaternion(0, value ? 0.5f : 0, 0, 0);
            ItemIcon.transform.localRotation = new Quaternion(0, value ? 0.5f : 0, 0, 0);
            ChestObj.transform.localRotation = new Quaternion(0, value ? 0.5f : 0, 0, 0);
        }
    }
}
