// Stand-in for SmoothMoves' Sprite and TextureAtlas: a sprite showing a named texture of an atlas,
// with scale and colour. Nothing is drawn. Written for this project from the game's calls; not SmoothMoves' code.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    public class TextureAtlas : Object
    {
        public Material material;
    }

    public class Sprite : MonoBehaviour
    {
        public TextureAtlas atlas;
        public string textureName = "";
        public Vector2 scale = Vector2.one;
        public Color color = Color.white;

        public void SetTextureName(string name) { textureName = name ?? ""; }
        public void SetScale(Vector2 newScale) { scale = newScale; }
        public void SetScale(float x, float y) { scale = new Vector2(x, y); }
        public void SetColor(Color newColor) { color = newColor; }
    }
}
