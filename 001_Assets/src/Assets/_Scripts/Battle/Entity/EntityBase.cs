/*
 * Wraps a MonoBehaviour's Transform in shorthand properties for position, rotation, scale, parent,
 * layer and active state. Single-axis setters read the current vector, replace one component and
 * write the whole vector back, because Transform returns Vector3 by value and a member of it
 * cannot be set in place.
 */
using UnityEngine;
using SmoothMoves;

public class Entity : MonoBehaviour
{
    protected bool m_Invalid = true;

    public Transform aTrans
    {
        get
        {
            return transform;
        }
    }

    public GameObject aObj
    {
        get
        {
            return aTrans.gameObject;
        }
    }

    public Vector3 aLocalPostion
    {
        get
        {
            return aTrans.localPosition;
        }
        set
        {
            aTrans.localPosition = value;
        }
    }

    /// <summary>
    /// Virtual, and aX, aY and aZ go through it, so an override also changes what those axis
    /// properties read and write.
    /// </summary>
    public virtual Vector3 aPostion
    {
        get
        {
            return aTrans.position;
        }
        set
        {
            aTrans.position = value;
        }
    }

    /// <summary>
    /// Local Euler angles in degrees, relative to the parent.
    /// </summary>
    public Vector3 aEluerAngle
    {
        get
        {
            return aTrans.localEulerAngles;
        }
        set
        {
            aTrans.localEulerAngles = value;
        }
    }

    public Vector3 aLocalScale
    {
        get
        {
            return aTrans.localScale;
        }
        set
        {
            aTrans.localScale = value;
        }
    }
    public Transform aParent
    {
        get
        {
            return aTrans.parent;
        }
        set
        {
            aTrans.parent = value;
        }
    }

    /// <summary>
    /// Write-only; goes through NGUITools.SetLayer, which also sets the layer of child objects.
    /// </summary>
    public int aLayer
    {
        set
        {
            NGUITools.SetLayer(aTrans.gameObject, value);
        }
    }

    /// <summary>
    /// Keeps local x and y and replaces only z; write-only, unlike aZ.
    /// </summary>
    public float aLocalZ
    {
        set
        {
            aLocalPostion = new Vector3(aLocalPostion.x, aLocalPostion.y, value);
        }
    }

    public float aZ
    {
        get
        {
            return aPostion.z;
        }
        set
        {
            aPostion = new Vector3(aPostion.x, aPostion.y, value);
        }
    }
    /// <summary>
    /// aLocalY is relative to the parent, while aY below is in world space.
    /// </summary>
    public float aLocalY
    {
        get
        {
            return aLocalPostion.y;
        }
        set
        {
            aLocalPostion = new Vector3(aLocalPostion.x, value, aLocalPostion.z);
        }
    }

    public float aY
    {
        get
        {
            return aPostion.y;
        }
        set
        {
            aPostion = new Vector3(aPostion.x, value, aPostion.z);
        }
    }

    public float aLocalX
    {
        get
        {
            return aLocalPostion.x;
        }
        set
        {
            aLocalPostion = new Vector3(value, aLocalPostion.y, aLocalPostion.z);
        }
    }

    public float aX
    {
        get
        {
            return aPostion.x;
        }
        set
        {
            aPostion = new Vector3(value, aPostion.y, aPostion.z);
        }
    }

    public float aLocalScaleX
    {
        get
        {
            return aLocalScale.x;
        }
        set
        {
            aLocalScale = new Vector3(value, aLocalScale.y, aLocalScale.z);
        }
    }

    public float aLocalScaleY
    {
        get
        {
            return aLocalScale.y;
        }
        set
        {
            aLocalScale = new Vector3(aLocalScale.x, value, aLocalScale.z);
        }
    }
    /// <summary>
    /// Reads activeInHierarchy, so it returns false under an inactive parent even right after being
    /// set to true.
    /// </summary>
    public bool aIsActive
    {
        get
        {
            return aTrans.gameObject.activeInHierarchy;
        }
        set
        {
            aTrans.gameObject.SetActive(value);
        }
    }
}
