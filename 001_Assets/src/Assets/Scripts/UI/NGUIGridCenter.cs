/*
 * Lays out the active children in a row centered on this object, once in Start and again on the
 * first Update after repositionNow is set; the flag is cleared before the layout runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 居中排列: 把激活的子对象按cellWidth间距横向排成一行, 整行以自身为中心
/// 子对象显示/隐藏后设置repositionNow, 下一帧重新排列
/// </summary>
public class NGUIGridCenter : MonoBehaviour
{
    public float cellWidth = 30f;
    public bool repositionNow = false;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }

        // Three active children with cellWidth 30 give startX -30 and x positions -30, 0 and 30; y
        // and z stay as they were.
        float startX = -(list.Count - 1) * cellWidth * 0.5f;
        for (int i = 0; i < list.Count; i++)
        {
            Vector3 pos = list[i].localPosition;
            list[i].localPosition = new Vector3(startX + i * cellWidth, pos.y, pos.z);
        }
    }
}
