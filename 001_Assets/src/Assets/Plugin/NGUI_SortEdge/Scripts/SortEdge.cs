/*
 * Places four lists of NGUI edge sprites around a background box of size targetSize. Sort scales
 * back to targetSize first, then lays out each list with one shared routine that takes its axis
 * from the direction value. Each run is centered on the origin along its side and shifted by that
 * side's offset vector. Pivots are left as they are, so each sprite lands according to the pivot
 * it already has.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SortEdge : MonoBehaviour {
    // 左侧框子列表
    public List<UISprite> leftEdges;
    // 右侧框子列表
    public List<UISprite> rightEdges;
    // 上侧框子列表
    public List<UISprite> topEdges;
    // 下侧框子列表
    public List<UISprite> bottomEdges;

    // 左侧偏移
    public Vector2 leftOffset;

    // 右侧偏移
    public Vector2 rightOffset;

    // 上侧偏移
    public Vector2 topOffset;

    // 下侧偏移
    public Vector2 bottomOffset;

    // 背景
    public UISprite back;

    public Vector2 targetSize;

    private enum SortDir
    {
		left,
		right,
		top,
		bottom
    }

    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
    }

    public void Sort()
    {
        this.back.transform.localScale = targetSize;

        Sort(this.leftEdges, SortDir.left);
        Sort(this.rightEdges, SortDir.right);
        Sort(this.topEdges, SortDir.top);
        Sort(this.bottomEdges, SortDir.bottom);
    }


    private void Sort(List<UISprite> edges, SortDir sd)
    {
        if (edges == null || edges.Count < 0)
        {
            return;
        }
        // The list's own scale sums center its run. Example: left pieces with y scales 40 and 40
        // give height 80, so the first piece goes at y 40 and the next at 0.
        float height = 0, width = 0;
        foreach (var item in edges)
        {
            height += item.transform.localScale.y;
            width += item.transform.localScale.x;
        }

        // Despite the names, top is the box's left x and left is its upper y. With targetSize
        // (200, 100), before offsets, left pieces go at x -100, right pieces at 100, top pieces at
        // y 50 and bottom pieces at -50.
        float top = -targetSize.x / 2;
        float left = targetSize.y / 2;
        float bottom = -width / 2;
        float right = height / 2;

        foreach (var item in edges)
        {
            switch (sd)
            {
                case SortDir.left:
                    item.transform.localPosition = new Vector3(top + leftOffset.x, right + leftOffset.y);
                    right -= item.transform.localScale.y;    //向下移动一定距离
                    break;
                case SortDir.right:
                    item.transform.localPosition = new Vector3(-top + rightOffset.x, right + rightOffset.y);  //左右定位相同y位置
                    right -= item.transform.localScale.y;    //向下移动一定距离
                    break;
                case SortDir.top:
                    item.transform.localPosition = new Vector3(bottom + topOffset.x, left + topOffset.y);
                    bottom += item.transform.localScale.x;   //向右移动一定距离
                    break;
                case SortDir.bottom:
                    item.transform.localPosition = new Vector3(bottom + bottomOffset.x, -left + bottomOffset.y);  //上下定位相同x位置
                    bottom += item.transform.localScale.x;   //向右移动一定距离
                    break;
                default:
                    break;
            }
        }
    }
}
