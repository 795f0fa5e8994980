/*
 * Declares integer layer constants, each within Unity's 0–31 layer range.
 */
using UnityEngine;

class CameraDef
{
    public const int LAYER_UI_2D = 8;
    public const int LAYER_UI_2D_UP = 9;
    public const int LAYER_UI_2D_VIEW = 10;
    public const int LAYER_UI_2D_SCENE = 29;
    public const int LAYER_UI_2D_UP_UP = 31;
}
