/*
 * Drives the battle cameras held in one array. Init sets each camera's zoom from the screen width
 * and a start position; SetCamPos and ResetCamera move all cameras together along x; GetCamPosX
 * reads the first. While the follow flag is on, Update pans right at a speed from BattleInitConfig
 * entry 0 and scrolls the scene background the opposite way. Near its stop point it releases the
 * right-side units into battle, and at that point it turns itself off.
 */
using UnityEngine;

internal class BattleCamMgr
{
    tk2dCamera[] m_Tk2dCameras;

    bool m_CamFollowUnitMove;
    public bool aCamFollowUnitMove
    {
        set
        {
            m_CamFollowUnitMove = value;
        }
    }

    public void Init(tk2dCamera[] cameras)
    {
        m_Tk2dCameras = cameras;

        foreach (tk2dCamera cam in m_Tk2dCameras)
        {
            // Zoom scales with screen width against an 1136-pixel width. A 2272-pixel-wide screen
            // gives 2.0 and a 568-pixel one gives 0.5.
            cam.zoomScale = GetCameraScale();
            cam.transform.localPosition = new Vector3(0, 0, -10);
        }
    }
    
    public static void Init(tk2dCamera cam)
    {
        cam.zoomScale = GetCameraScale();
        cam.transform.localPosition = new Vector3(0, 0, -10);
    }

    public void DeInit()
    {
        m_Tk2dCameras = null;
    }

    public void Update()
    {
        if (m_CamFollowUnitMove)
        {
            CamFollowUnitMove();
        }
    }

    public void ResetCamera()
    {
        foreach (tk2dCamera cam in m_Tk2dCameras)
        {
            cam.transform.localPosition = new Vector3(0, 0, -1000);
        }
    }
    
    public void SetCamPos(float posX)
    {
        foreach (tk2dCamera cam in m_Tk2dCameras)
        {
            cam.transform.localPosition = new Vector3(posX, 0, -1000);
        }
    }

    public float GetCamPosX()
    {
        foreach (tk2dCamera cam in m_Tk2dCameras)
        {
            // Returns the first camera's x, since SetCamPos keeps all cameras at the same x. With
            // an empty array the result is 0.
            return cam.transform.localPosition.x;
        }

        return 0;
    }

    public Camera GetMainCamera()
    {
        return m_Tk2dCameras[0].GetComponent<Camera>();
    }

    public static float GetCameraScale()
    {
        float width = Screen.width;
        return (width / 1136);
    }

    public void CamFollowUnitMove()
    {
        float offset = BattleInitConfig.dic[0].moveSpd * Time.deltaTime;
        // Reads and writes the position through BattleApp.aCam rather than through this instance's
        // fields.
        float pos = BattleApp.aCam.GetCamPosX();
        pos += offset;

        // Within 250 of the stop point, every right-side unit is unstopped and told to enter
        // battle, on each frame until following ends. With stopCamPos 1000, pos 760 triggers this;
        // pos 1003 then clamps to 1000 and clears the flag.
        if (pos > BattleInitConfig.dic[0].stopCamPos - 250)
        {
            foreach (BevUnit unit in BattleApp.aBattle.aBevUnitList)
            {
                if (unit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
                {
                    continue;
                }
                unit.aUnitMove.UnStop();
                unit.aUnitBrain.EnterBattle();
            }
        }
        
        if (pos > BattleInitConfig.dic[0].stopCamPos)
        {
            pos = BattleInitConfig.dic[0].stopCamPos;
            m_CamFollowUnitMove = false;
        }

        BattleApp.aCam.SetCamPos(pos);

        float sceneBgPos = BattleApp.aScene.GetBattleScenePosX();
        // The background moves by the same offset in the other direction and is held at no less
        // than -832.
        sceneBgPos -= offset;
        if (sceneBgPos < -832)
        {
            sceneBgPos = -832;
        }
        BattleApp.aScene.SetBattleScenePosX(sceneBgPos);
    }
}
