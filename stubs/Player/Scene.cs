// The Unity player's stand-in, part 1: the game's first scene, built in code as Unity would load it
// from the scene file: every object is made and set up inactive, then the scene is switched on, so
// that Awake runs on objects whose inspector fields are already set. As in Unity's editor, the
// working folder is the project's (001_Assets/src, above Assets): relative URLs are read from there.
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Scene
    {
        // Builds the scene and returns the App object (App.Awake has run).
        public static GameObject Build()
        {
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.dataPath));

            GameObject mainCamera = Inactive("Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();

            // The tk2d cameras of the UI; UIMgr finds them by name and moves them under the NGUI root.
            GameObject uiCamera = Tk2dCamera("tk2dUICamera");
            GameObject uiCamera2 = Tk2dCamera("tk2dUICamera2");

            // The battle scene and its cameras, shown only while a battle runs (BattleApp.SetActiveBattleScene).
            GameObject battleScene = Inactive("BattleScene");
            GameObject battleCamera = Tk2dCamera("tk2dCamera");
            GameObject skillCamera = Tk2dCamera("tk2dCamera_Main_Skill");
            // The boss frame's camera, shown by BossFrame.
            GameObject bossCamera = Tk2dCamera("tk2dBossFrameCam");

            GameObject app = Inactive("App");
            GraphicsResMgr graphics = app.AddComponent<GraphicsResMgr>();
            graphics.shaders = new Shader[0];
            App script = app.AddComponent<App>();
            script.Cameras = new[] { battleCamera.GetComponent<tk2dCamera>(), skillCamera.GetComponent<tk2dCamera>() };
            script.tk2dBossFrameCam = bossCamera.GetComponent<tk2dCamera>();
            script.BattleScene = battleScene;

            mainCamera.SetActive(true);
            uiCamera.SetActive(true);
            uiCamera2.SetActive(true);
            app.SetActive(true);
            return app;
        }

        static GameObject Inactive(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Tk2dCamera(string name)
        {
            GameObject go = Inactive(name);
            go.AddComponent<Camera>();
            tk2dCamera cam = go.AddComponent<tk2dCamera>();
            cam.nativeResolutionWidth = 1136;
            cam.nativeResolutionHeight = 640;
            return go;
        }
    }
}
