/*
 * Lays out a rectangular frame from separate NGUI sprites under this object. Find fills the four
 * edge lists and the center sprite by searching descendant names. SetDepth puts the center one
 * step below the edges. Compose calls MakePixelPerfect on the pieces, sums their scales and places
 * every piece around the local origin. Compose reads the lists that Find or the inspector fills,
 * so they must be set before it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FrameEdge : MonoBehaviour
{
    public List<UISprite> leftEdges;   //左侧框子列表
    public List<UISprite> rightEdges;  //右侧框子列表
    public List<UISprite> topEdges;    //上侧框子列表
    public List<UISprite> bottomEdges; //下侧框子列表
    public UISprite center;  //中部
    public int depth;

    public void Compose()
    {
        //检测
        if (leftEdges.Count < 2 || rightEdges.Count < 2 || topEdges.Count < 2 || bottomEdges.Count < 2)
        {
            Debug.LogError("no edges");
            return;
        }
        // 计算总长
        float height = 0;
        float width = 0;
        foreach (UISprite item in topEdges)
        {
            // Scale is read right after MakePixelPerfect, so the sums use the size that call
            // leaves on the transform.
            item.MakePixelPerfect();
            height += item.transform.localScale.x;
        }
        foreach (UISprite item in leftEdges)
        {
            item.MakePixelPerfect();
            width += item.transform.localScale.y;
        }
        topEdges[0].MakePixelPerfect();
        width += topEdges[0].transform.localScale.y;
        bottomEdges[0].MakePixelPerfect();
        width += bottomEdges[0].transform.localScale.y;
        // 四角定位往左上方靠
        float top = -height / 2;
        float left = width / 2;
        // 定位顶部
        foreach (UISprite item in topEdges)
        {
            item.pivot = UIWidget.Pivot.TopLeft;
            item.transform.localPosition = new Vector3(top, left);
            top += item.transform.localScale.x;
        }
        // 定位底部
        top = -height / 2;
        left = -width / 2;
        foreach (UISprite item in bottomEdges)
        {
            item.MakePixelPerfect();
            item.pivot = UIWidget.Pivot.BottomLeft;
            item.transform.localPosition = new Vector3(top, left);
            top += item.transform.localScale.x;
        }
        // 定位左侧
        top = -height / 2;
        // The left column starts one top-piece height below the top line, 45 - 10 = 35 in the
        // example, and steps down by each piece's y scale.
        left = width / 2 - topEdges[0].transform.localScale.y;
        foreach (UISprite item in leftEdges)
        {
            item.pivot = UIWidget.Pivot.TopLeft;
            item.transform.localPosition = new Vector3(top, left);
            left -= item.transform.localScale.y;
        }

        // 定位右侧
        top = height / 2;
        // The right column uses the same y steps with x at +height/2 and a TopRight pivot, so its
        // right side lines up with the top row's far end at 50.
        left = width / 2 - topEdges[0].transform.localScale.y;
        foreach (UISprite item in rightEdges)
        {
            item.MakePixelPerfect();
            item.pivot = UIWidget.Pivot.TopRight;
            item.transform.localPosition = new Vector3(top, left);
            left -= item.transform.localScale.y;
        }

        // 定位中部
        center.pivot = UIWidget.Pivot.TopLeft;
        center.transform.localPosition = new Vector3(
            topEdges[0].transform.localPosition.x + topEdges[0].transform.localScale.x,
            topEdges[0].transform.localPosition.y - topEdges[0].transform.localScale.y);

        // 定位中部sprite大小
        float cw = height - leftEdges[0].transform.localScale.x - rightEdges[0].transform.localScale.x;
        float ch = width - topEdges[1].transform.localScale.y - bottomEdges[1].transform.localScale.y;
        center.transform.localScale = new Vector3(cw, ch, 1);
    }

    public void Find()
    {
        // Needs a descendant named exactly center that carries a UISprite, because FindChild
        // returns null when nothing matches and the chained access then throws.
        center = FindChild("center", this.transform).gameObject.GetComponent<UISprite>();

        FindWithName(leftEdges, "left");
        FindWithName(rightEdges, "right");
        FindWithName(topEdges, "top");
        FindWithName(bottomEdges, "bottom");
    }

    private void FindWithName(List<UISprite> data, string name)
    {
        // Clearing first lets Find run repeatedly without duplicate entries. Matches are sorted by
        // string comparison, so left10 comes before left2.
        data.Clear();
        List<Transform> tfs = FindChildrenStartWith(name, this.transform);
        tfs.Sort(CompareTo);
        foreach (var item in tfs)
        {
            data.Add(item.gameObject.GetComponent<UISprite>());
        }
    }

    // 所有的snapper都设置为指定depth
    public void SetDepth()
    {
        SetDepth(leftEdges, this.depth);
        SetDepth(rightEdges, this.depth);
        SetDepth(topEdges, this.depth);
        SetDepth(bottomEdges, this.depth);
        // The center gets depth minus one so that it draws under every edge piece.
        center.depth = this.depth - 1;
    }

    private void SetDepth(List<UISprite> data, int depth)
    {
        foreach (var item in data)
        {
            item.depth = depth;
        }
    }

    private int CompareTo(Transform t1, Transform t2)
    {
        return t1.name.CompareTo(t2.name);
    }

    private Transform FindChild(string name, Transform trans)
    {
        foreach (Transform child in trans)
        {
            if (child.name.Equals(name))
            {
                return child;	}
            Transform result = FindChild(name, child);
            if (result != null)
            {return result;}
        }
        return null;
    }

    private List<Transform> FindChildrenStartWith(string startName, Transform trans)
    {
        List<Transform> result = new List<Transform>();
        foreach (Transform child in trans)
        {
            if (child.name.StartsWith(startName))
            { result.Add(child); }
            result.AddRange(FindChildrenStartWith(startName, child));
        }
        return result;
    }
}
