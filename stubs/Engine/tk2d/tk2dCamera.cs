// Stand-in for 2D Toolkit's tk2dCamera and tk2dCameraResolutionOverride: a pixel-perfect orthographic
// camera (one world unit is one screen pixel at zoomScale 1) over the Camera beside it.
// Written for this project from the game's calls; not 2D Toolkit's code.
using UnityEngine;

public class tk2dCameraResolutionOverride
{
    public string name = "";
    public int width = -1;
    public int height = -1;
    public float scale = 1f;

    // -1 for both sides matches any screen.
    public bool Match(int pixelWidth, int pixelHeight)
    {
        return (width == -1 || width == pixelWidth) && (height == -1 || height == pixelHeight);
    }
}

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 960;
    public int nativeResolutionHeight = 640;
    public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[0];
    public float zoomScale = 1f;

    void Awake()
    {
        if (GetComponent<Camera>() == null) gameObject.AddComponent<Camera>();
        UpdateCameraMatrix();
    }

    void LateUpdate() { UpdateCameraMatrix(); }

    public tk2dCameraResolutionOverride CurrentResolutionOverride
    {
        get
        {
            if (resolutionOverride != null)
                foreach (tk2dCameraResolutionOverride o in resolutionOverride)
                    if (o != null && o.Match(Screen.width, Screen.height)) return o;
            return null;
        }
    }

    public void UpdateCameraMatrix()
    {
        Camera cam = GetComponent<Camera>();
        if (cam == null) return;
        tk2dCameraResolutionOverride o = CurrentResolutionOverride;
        float scale = (o != null && o.scale > 0 ? o.scale : 1f) * (zoomScale > 0 ? zoomScale : 1f);
        cam.orthographic = true;
        cam.orthographicSize = Screen.height / 2f / scale;
    }
}
