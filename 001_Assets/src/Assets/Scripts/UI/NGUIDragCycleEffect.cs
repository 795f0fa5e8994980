/*
 * Moves a ring of objects between fixed slot transforms as the user drags sideways, wrapping from
 * the last slot back to the first. Touch events feed Press and Drag. Each drag step moves every
 * object toward its next slot, and once any object passes that slot, ResetNodeList snaps all of
 * them on by one slot. After a release, Update keeps issuing synthetic drags at UpSpeed until that
 * snap happens. SetHomeNode lays out the ring and sets m_RefOffset, which Drag divides by.
 * Callbacks report which object sits at slot 0 and which drag phase is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

enum NodeMoveState
{
    BEGIN_MOVE = 0,
    ADJUST_MOVE,
    END_MOVE
}

class NGUIDragCycleEffect : MonoBehaviour
{
    /// <summary>
    /// Gets the index of the object now at slot 0. SetHomeNode calls it, and so does a snap after
    /// release that followed more than one drag.
    /// </summary>
    public Action<int> NodeChangeTouchUpCallback;   
    public Action<int> NodeChangeCallback;
    public Action NodeMoveCallback;
    /// <summary>
    /// Gets BEGIN_MOVE on the second drag of a touch, ADJUST_MOVE on a release after dragging, and
    /// END_MOVE when the snap after that release lands.
    /// </summary>
    public Action<NodeMoveState> NodeStateMoveCallback;
    /// <summary>
    /// Slot positions in ring order. Slot 0 is the home slot that SetScale measures from and whose
    /// occupant the callbacks report.
    /// </summary>
    public List<Transform> NodePosTransList;
    public List<GameObject> NodeObjList; //need is not null 
    /// <summary>
    /// Entry i is the slot that object i last snapped to, its starting slot for the current step.
    /// There is one entry per object.
    /// </summary>
    public List<int> NodeObjCurIdxList;  //need is not null
    /// <summary>
    /// Entry i is the signed x distance, truncated to an int, from object i's slot to its next
    /// slot. Drag stores it so ResetNodeList can detect the object crossing that slot.
    /// </summary>
    public List<int> NodeObjPreDisList;  //need is not null 
    /// <summary>
    /// Indexed by slot, not by object: true hides whichever object snaps into that slot.
    /// </summary>
    public List<bool> NodeObjVisableFalseList; //need is not null
    public float UpSpeed;
    /// <summary>
    /// Setting this makes the next Update call SetHomeNode(0).
    /// </summary>
    public bool ResetIdx = false;
    /// <summary>
    /// Only SetHomeNode writes this; snaps report through the callbacks instead.
    /// </summary>
    public int m_CurNodeIndex = 0;

    public UIRoot mRoot;

    /// <summary>
    /// Drag divides by this x spacing of slots 0 and 1. Between two slots spaced like that, one
    /// drag unit moves an object one unit along x.
    /// </summary>
    public float m_RefOffset = 0;

    Vector2 m_DownPos;
    bool m_IsPressed = false;
    bool m_IsPressedChangeDirection = false;
    bool m_IsAdjust = false;

    /// <summary>
    /// Counts Drag calls since the last press, including the synthetic ones from Update.
    /// </summary>
    int m_DragCount = 0;

    int nextIdx;
    Vector3 nextPos;
    Vector3 curPos;
    Vector3 curOffset;
    /// <summary>
    /// Signed x of the last drag step. Its sign picks the way GetNodeNextIdx steps, and 0 means no
    /// direction yet.
    /// </summary>
    float offsetDirection = 0;

    void Start()
    {
        // Drag multiplies by mRoot.pixelSizeAdjustment, so this component needs a UIRoot among its
        // parents.
        mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
    }

    public void Drag(Vector2 delta)
    {
        delta = delta * mRoot.pixelSizeAdjustment;

        //右滑动为正，左边为负
        Vector2 offset = Vector2.Scale(delta, new Vector2(1, 0));

        if (offsetDirection != 0)
        {
            // XOR of two ints is negative only when their signs differ. Both values are truncated
            // first, so a step smaller than one unit reads as 0 and never counts as a reversal.
            // Example: previous 3.7 and new −2.2 give 3 ^ −2, which is negative.
            if (((int)offsetDirection ^ (int)offset.x) < 0)
            {                
                // GetNodeNextIdx still uses the old direction here, so each object's slot becomes
                // the one it was heading to. Under the new direction, its next slot is then the
                // one it came from, so it keeps moving between the same two slots.
                for (int i = 0; i < NodeObjList.Count; i++)
                {
                    nextIdx = GetNodeNextIdx(NodeObjCurIdxList[i]);
                    NodeObjCurIdxList[i] = nextIdx;
                }
            } 
        }

        offsetDirection = offset.x;
       
        for(int i = 0 ; i < NodeObjList.Count ; i++)
        {
            nextIdx = GetNodeNextIdx(NodeObjCurIdxList[i]);
            // GetNodeNextIdx returns −1 only when offsetDirection is 0 or a slot index is out of
            // range. Returning here skips the move, the snap and the callbacks for this step.
            if (nextIdx == -1)
            {
                //无边界，不能进入滑动状态
                return; 
            }        

            nextPos = NodePosTransList[nextIdx].localPosition;
            curPos = NodePosTransList[NodeObjCurIdxList[i]].localPosition;          
            // The object moves toward its next slot whatever the drag sign, since only |offset.x|
            // is used. Example: slots at x 0 and 200 with m_RefOffset 200 and a drag of 10 move
            // the object 10 along x.
            curOffset.x = (nextPos.x - curPos.x) / m_RefOffset * Mathf.Abs(offset.x);
            // y and z follow the straight line between the two slots, scaled by the x step. With
            // next-slot y 40 higher over 200 x, a 10-unit x step adds 2 to y. A zero x step leaves
            // y and z at 0 instead of dividing by zero.
            curOffset.y = curOffset.x == 0 ? 0 : (nextPos.y - curPos.y) / Mathf.Abs(nextPos.x - curPos.x) * Mathf.Abs(curOffset.x);
            curOffset.z = curOffset.x == 0 ? 0 : (nextPos.z - curPos.z) / Mathf.Abs(nextPos.x - curPos.x) * Mathf.Abs(curOffset.x);
            // This distance is measured between the slots themselves, not from the object's
            // current x.
            NodeObjPreDisList[i] = (int)(nextPos.x - curPos.x);            
            NodeObjList[i].transform.localPosition += curOffset;
        }

        //滑动中不改变滚动方向
        ResetNodeList();

        //改变缩放
        SetScale();
        
        //计数滑动
        m_DragCount++;
        //拖动处理函数
        if (NodeMoveCallback != null)
        {
            NodeMoveCallback();
        }
        // BEGIN_MOVE fires once per touch because Press resets m_DragCount to 0.
        if (NodeStateMoveCallback != null && m_DragCount == 2)
        {
            NodeStateMoveCallback(NodeMoveState.BEGIN_MOVE);
        }      
    }

    /// <summary>
    /// True if the drag event is happening.
    /// </summary>
    public void Press(bool isPressed)
    {
        m_IsPressed = isPressed;
        if (isPressed)
        {
            //开始计算滑动
            m_DragCount = 0;
            m_DownPos = (Vector2)Input.mousePosition;
            // Clearing the direction means the first drag of a touch can never count as a
            // reversal.
            offsetDirection = 0; //一次触摸生命周期中，只改变一次方向
            m_IsPressedChangeDirection = false;
            m_IsAdjust = false;
        }
        else
        {
             // A release starts the adjustment only if the pointer ends away from where it went
             // down and at least two drags happened. Otherwise nothing moves the objects further.
             if(m_DownPos != (Vector2)Input.mousePosition && m_DragCount > 1)
              {
                //进入调整滑动状态
                if (NodeStateMoveCallback != null)
                {
                    NodeStateMoveCallback(NodeMoveState.ADJUST_MOVE);
                }
                // From here Update keeps dragging until ResetNodeList clears this flag at the next
                // snap.
                m_IsAdjust = true;
              }
        }
    }

    public void Update()
    {
        if(ResetIdx)
        {
            ResetIdx = false;
            SetHomeNode(0);
        }


        if (m_IsAdjust)
        {
            //模拟滑动调整结束
            offsetDirection = (int)offsetDirection >> 31 == 0 ? 1 : -1;
            // This runs once per frame without Time.deltaTime, so UpSpeed is a per-frame step, and
            // Drag still scales it by pixelSizeAdjustment.
            Drag(new Vector2(offsetDirection * UpSpeed, 0));
        }
    } 

    public void SetHomeNode(int index)
    {
        // These checks only log through Debug.LogError and do not return, so execution continues
        // into the layout below.
        if (NodePosTransList.Count == 0)
        {
            Debug.LogError("the NodePosTransList length is 0");
        }

        foreach (Transform trans in NodePosTransList)
        {
            if (trans == null)
            {
                Debug.LogError("some transform node is null");    
            }
        }

        foreach (GameObject node in NodeObjList)
        {
            if (node == null)
            {
                Debug.LogError("some obj node is null");
            }
        }

        if (NodeObjList.Count != NodePosTransList.Count || (NodeObjCurIdxList.Count != NodeObjList.Count))
        {
            Debug.LogError("the NodeObjlist and NodePostransList length is not equal");
        }
        if (index >= NodeObjList.Count || index < 0)
        {
            Debug.LogError("the index is out of range:" +index.ToString());
        }

        // Object index goes to slot 0 and the objects after it fill the next slots, with the
        // earlier ones wrapping to the end. Example: 4 objects and index 2 give objects 2, 3, 0, 1
        // at slots 0, 1, 2, 3. j runs up to NodeObjList.Count − 1, so there must be at least as
        // many slots as objects.
        int j = 0;        
        for(int i = index ; i < NodeObjList.Count ; i++)
        {
            NodeObjList[i].transform.localPosition = NodePosTransList[j].localPosition;
            NodeObjCurIdxList[i] = j;
            j++;
        }
        for(int i = 0 ; i < index ; i++)
        {
            NodeObjList[i].transform.localPosition = NodePosTransList[j].localPosition;
            NodeObjCurIdxList[i] = j; ;
            j++;
        }

        m_CurNodeIndex = index;
        if (NodeObjList.Count == 1)
        {
            m_RefOffset = -1;
        }
        else if (NodeObjList.Count > 1)
        {
            // Only slots 0 and 1 set this spacing. Other slot pairs move at their own spacing
            // relative to it, as the division in Drag shows.
            m_RefOffset = Mathf.Abs(NodePosTransList[0].localPosition.x - NodePosTransList[1].localPosition.x);
        }

        //设置缩放
        SetScale();

        // Both callbacks get index, the object now at slot 0.
        if (NodeChangeCallback != null)
        {
            NodeChangeCallback(index);
        }
        if (NodeChangeTouchUpCallback != null)
        {
            NodeChangeTouchUpCallback(index);
        }
    }

    /// <summary>
    /// Returns the neighbour slot for the current direction. A positive direction gives idx+1,
    /// wrapping from the last slot to 0. A negative direction gives idx−1, wrapping from 0 to the
    /// last slot. A zero direction or an out-of-range idx gives −1.
    /// </summary>
    int GetNodeNextIdx(int idx)
    {
        //正为向左，负为向右滑动
        if (offsetDirection > 0)
        {
            if (idx == NodePosTransList.Count - 1)
            {
                return 0;
            }
            if (idx >= 0 && idx < NodePosTransList.Count)
            {
                return idx + 1;
            }
        }
        else if (offsetDirection < 0)
        {
            if (idx == 0)
            {
                return NodePosTransList.Count - 1;
            }

            if (idx > 0 && idx < NodePosTransList.Count)
            {
                return idx - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Checks whether any object has crossed its next slot. If one has, it moves every object one
    /// slot on, applies visibility, fires the slot-0 callbacks and ends the post-release
    /// adjustment.
    /// </summary>
    void ResetNodeList()
    {
        bool isArrive = false;
        for (int i = 0; i < NodeObjList.Count; i++)
        {
            nextIdx = GetNodeNextIdx(NodeObjCurIdxList[i]);
            nextPos = NodePosTransList[nextIdx].localPosition;
            curPos = NodeObjList[i].transform.localPosition;

            // The sign of the next-slot x minus the object's real x flips once the object
            // overshoots. Example: stored distance 200 and an object now 5 past the slot give −5,
            // and 200 ^ −5 is negative.
            if ((NodeObjPreDisList[i] ^ (int)(nextPos.x - curPos.x)) < 0)
            {
                isArrive = true;
                break;
            }
        }

        if (isArrive)
        {
            for (int i = 0; i < NodeObjList.Count; i++)
            {
                nextIdx = GetNodeNextIdx(NodeObjCurIdxList[i]);                
                nextPos = NodePosTransList[nextIdx].localPosition;
                NodeObjCurIdxList[i] = nextIdx;
                NodeObjList[i].transform.localPosition = nextPos;

                // Visibility is looked up by the new slot index, so hidden slots hide whatever
                // object lands in them.
                NodeObjList[i].SetActive(!NodeObjVisableFalseList[NodeObjCurIdxList[i]]);
            }

            for (int i = 0; i < NodeObjCurIdxList.Count; i++)
            {
                if (NodeObjCurIdxList[i] == 0)
                {
                    // TouchUp and END_MOVE fire only after release with more than one drag. A snap
                    // while the finger is still down fires only NodeChangeCallback.
                    if(!m_IsPressed && NodeChangeTouchUpCallback != null && m_DragCount > 1)
                    {
                        NodeChangeTouchUpCallback(i);
                    }       

                    if (!m_IsPressed && NodeStateMoveCallback != null && m_DragCount > 1)
                    {
                        NodeStateMoveCallback(NodeMoveState.END_MOVE);
                    }
  
                    //切换时，修改回调
                    if (NodeChangeCallback != null)
                    {
                        NodeChangeCallback(i);
                    }
                }
            }

            if (m_IsAdjust)
            {
                // Clearing this stops Update from issuing further synthetic drags.
                m_IsAdjust = false;
            }
        }
    }

    /// <summary>
    /// Shrinks each object by 0.2 for every slot-0-to-slot-1 distance it is away from slot 0, with
    /// a floor of 0. Example: one spacing gives 0.8, half a spacing 0.9, five spacings 0. With
    /// fewer than two slots, every object keeps scale 1.
    /// </summary>
    void SetScale()
    {
        for (int i = 0; i < NodeObjList.Count; i++)
        {
            if (NodePosTransList.Count < 2)
            {
                NodeObjList[i].transform.localScale = new Vector3(1f, 1f, 1f);
                continue;
            }
            float scale = Vector3.Distance(NodePosTransList[1].transform.localPosition, NodePosTransList[0].transform.localPosition);
            float distance = Vector3.Distance(NodeObjList[i].transform.localPosition, NodePosTransList[0].transform.localPosition);
            float value = 1f - (distance / scale) * 0.2f;
            value = value < 0 ? 0 : value;
            NodeObjList[i].transform.localScale = new Vector3(value, value, 1f);
        }
    }
}
