/*
 * Prepares the battle cameras in a loaded scene. It finds the object named tk2dObj, moves it to
 * the origin, makes sure it carries a BattleApp, and fills a three-slot camera array on it from
 * three named scene objects. Each object found gets a tk2dCamera, added if absent, set to a 1136
 * by 640 native resolution. A name that is not found leaves its slot null.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Helper : MonoBehaviour
{
    public static void AttachHelp()
    {
        AttachCamera();
    }
    
    static void AttachCamera()
    {
        GameObject go = GameObject.Find("tk2dObj");
        go.transform.position = Vector3.zero;

        BattleApp battle = go.GetComponent<BattleApp>();
        if (battle == null)
        {
            battle = go.AddComponent<BattleApp>();
        }

        tk2dCamera[] cams = new tk2dCamera[3];
        // The array is assigned before the InitCamera calls, which write into battle.Cameras at
        // indexes 0 to 2.
        battle.Cameras = cams;

        go = GameObject.Find("tk2dCamera");
		
        InitCamera(go, 0, battle);

        go = GameObject.Find("tk2dCamera_Main_Skill");
		
        InitCamera(go, 1, battle);
		
        go = GameObject.Find("GameObject");
		
        InitCamera(go, 2, battle);
    }

    static void InitCamera(GameObject go, int idx, BattleApp battle)
    {
        if (go != null)
        {
            tk2dCamera cam = go.GetComponent<tk2dCamera>();
            if (cam == null)
            {
                cam = go.AddComponent<tk2dCamera>();
            }

            battle.Cameras[idx] = cam;

            cam.nativeResolutionWidth = 1136;
            cam.nativeResolutionHeight = 640;

            cam.resolutionOverride = new tk2dCameraResolutionOverride[1];
            cam.resolutionOverride[0] = new tk2dCameraResolutionOverride();
            cam.resolutionOverride[0].name = go.name;
            cam.resolutionOverride[0].width = -1;
            cam.resolutionOverride[0].height = -1;
        }
    }
}
