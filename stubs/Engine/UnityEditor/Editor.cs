// Plain stand-in for the UnityEditor namespace: the game's one editor-only file
// (Assets/Tools/Editor/NGUICardAtlas.cs) only names it in a using line. Nothing of the editor runs here.
namespace UnityEditor
{
    public class Editor : UnityEngine.Object { }
}
