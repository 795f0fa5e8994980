/*
 * Stretches and places the GameObjects that draw a link-line bullet. The first object is scaled
 * along x to the line length. When there are two or three objects, the second is moved to the end
 * of the line, and a third is held at its start. Arrays of any other length are left untouched.
 */
using UnityEngine;
using System;
// <summary>
// 子弹资源刷新
//</summary>
class BulletResRefresh 
{
    GameObject[] m_BulletResObjs;

    public BulletResRefresh(GameObject[] objs)
    {
        m_BulletResObjs = objs;
    }

    //RefeshLinkLine重载函数，计算applause,trail,capture的缩放，位移和旋转
    public void RefeshLinkLine(Vector2 beginPos, Vector2 endPos,UnitLeftOrRight lor)
    {
        if (m_BulletResObjs == null)
        {
            return;
        }
        // The length is the distance between the two points. For example, (0,0) to (3,4) gives 5.
        Vector2 beginToEnd = endPos - beginPos;
        float length = (float)Math.Sqrt(beginToEnd.sqrMagnitude);
        RefeshLinkLine(length, lor);
    }

    public void RefeshLinkLine(float scale, UnitLeftOrRight lor)
    {
        if (m_BulletResObjs == null)
        {
            return;
        }
        //如果飞的过程没有capture资源，只需要calpure和trail
        if (m_BulletResObjs.Length == 1)
        {
            // Only x is scaled, so the art is stretched along its local x axis to the given
            // length.
            m_BulletResObjs[0].transform.localScale = new Vector3(scale, 1, 1);
        }

            //如果飞的过程有capture，则需要capture和calpure和trail
        else if (m_BulletResObjs.Length == 2)
        {
            m_BulletResObjs[0].transform.localScale = new Vector3(scale, 1, 1);
            m_BulletResObjs[1].transform.localPosition = new Vector3(scale, 0, -1);
            // Only Right-facing owners get this rotation. For Left the rotation is left as it is.
            if (lor == UnitLeftOrRight.Right)
            {
                m_BulletResObjs[1].transform.localRotation = new Quaternion(0, 0, 180, 0);
            }
        }

        else if (m_BulletResObjs.Length == 3)
        {
            m_BulletResObjs[0].transform.localScale = new Vector3(scale, 1, 1);
            m_BulletResObjs[1].transform.localPosition = new Vector3(scale, 0, -2);
            m_BulletResObjs[2].transform.localPosition = new Vector3(0, 0, -1);
        }
    }

    public void SetActive(bool state)
    {
        if (m_BulletResObjs == null)
        {
            return;
        }
        foreach (var bulletRe in m_BulletResObjs)
        {
            bulletRe.SetActive(state);
        }
    }
}
