/*
 * Tags a GameObject with a lookup name and settings, and reports through read-only flags which
 * Camera or NGUI components sit on that same GameObject.
 */
using UnityEngine;

[AddComponentMenu("NGUI_EX/NGUI Ref Tag")]
public class NGUIRefInfo : MonoBehaviour
{
    /// <summary>
    /// While UseObjName is true, reads return the GameObject's name and the stored name only
    /// changes. Set values show up only after UseObjName is turned off.
    /// </summary>
    public string RefName
    {
        get
        {
            return UseObjName ? gameObject.name : refName;
        }
        set
        {
            refName = value;
        }
    }

    public bool RefGameObject = false;

    [SerializeField]
    private string refName = string.Empty;

    public string RefScript = string.Empty;
    public bool UseObjName = true;
    /// <summary>
    /// Starts at −1; this class itself never reads it.
    /// </summary>
    public int refArrayIndex = -1;

    /// <summary>
    /// Each Ref flag calls GetComponent on every read, so it reflects components added or removed
    /// at runtime.
    /// </summary>
    public bool RefCamera { get { return gameObject.GetComponent<Camera>() != null; } }
    public bool RefUIEventListener { get { return gameObject.GetComponent<UIEventListener>() != null; } }
    public bool RefUILabel { get { return gameObject.GetComponent<UILabel>() != null; } }
    public bool RefUIInput { get { return gameObject.GetComponent<UIInput>() != null; } }
    public bool RefUISlicedSprite { get { return gameObject.GetComponent<UISlicedSprite>() != null; } }
    public bool RefUISprite { get { return gameObject.GetComponent<UISprite>() != null; } }
    public bool RefUITexture { get { return gameObject.GetComponent<UITexture>() != null; } }
    public bool RefUISlider { get { return gameObject.GetComponent<UISlider>() != null; } }
    public bool RefUICheckbox { get { return gameObject.GetComponent<UICheckbox>() != null; } }
    public bool RefUIGrid { get { return gameObject.GetComponent<UIGrid>() != null; } }
    public bool RefUITable { get { return gameObject.GetComponent<UITable>() != null; } }
    public bool RefUIPopupList { get { return gameObject.GetComponent<UIPopupList>() != null; } }
    public bool RefUIDraggablePanel { get { return gameObject.GetComponent<UIDraggablePanel>() != null; } }
}
