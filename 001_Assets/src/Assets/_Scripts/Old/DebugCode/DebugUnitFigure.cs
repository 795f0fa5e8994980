/*
 * Repeatedly spawns five unit figures in a row, each with a cube marker on the tk2d UI layer, and
 * checks each loaded figure's material, texture and mesh color. After a countdown it fades and
 * removes the figures, then spawns again. The OnGUI toggle sets m_Start to begin. Update spawns,
 * FigureCallback marks loading complete, and LateUpdate runs the countdown and the teardown, which
 * sets m_Start again to loop.
 */
using System.Collections.Generic;
using UnityEngine;
using dalmetor;
public class DebugUnitFigure : MonoBehaviour
{
    private List<UnitFigure> m_list;

    private GameObject Root;

    private int reqCount;
    private List<GameObject> m_OBjs;

    private int m_loadCount;
    private bool m_loadComplete;
    private bool m_Start;
    /// <summary>
    /// Time since the last batch, capped near 10. A batch needs at least 8, so starting at 10 lets
    /// the first batch spawn at once, and later batches wait at least 8 seconds.
    /// </summary>
    private float m_LoadSpeed = 10f;

    private float DestroyTime = 5f;
    void Start()
    {
        Root = new GameObject("Root");
    }

    void Update()
    {
        if (m_LoadSpeed < 10f)
        {
            m_LoadSpeed += Time.deltaTime;
        }
        if (m_Start == true && m_LoadSpeed >= 8f)
        {
            m_list = new List<UnitFigure>();
            m_OBjs = new List<GameObject>();
            // With reqCount at 1, the first figure callback marks the batch complete without
            // waiting for the other four.
            reqCount = 1;
            for (int i = 0; i < 5; i++)
            {
                FigureUnitConfig conf = null;
                if (i == 0)
                {
                    conf = FigureUnitConfig.dic[1017];
                }
                if (i == 1)
                {
                    conf = FigureUnitConfig.dic[1002];
                }
                if (i == 2)
                {
                    conf = FigureUnitConfig.dic[1007];

                }
                if (i == 3)
                {
                    conf = FigureUnitConfig.dic[1005];
                }
                if (i == 4)
                {
                    conf = FigureUnitConfig.dic[1033];
                }
                // scale shrinks the row for narrower screens. At width 1136 and adjustment 1 it is
                // 1, giving x from -360 to 360 in steps of 180 at y -157. At 0.5, x runs from -180
                // to 540 and y drops to -241.5.
                float scale = Mathf.Min(Screen.width * App.UI.PixelSizeAdjustment / 1136.0f, 1);
                UnitFigure figure = new UnitFigure(conf.id, conf.name, Root.transform, FigureCallback);
                float uiScale = (float)FigureUnitConfig.dic[conf.id].uiScale;
                figure.Scale = new Vector3(uiScale, uiScale, uiScale);

                Vector3 pos = Vector3.zero;
                pos = new Vector3(-360f * scale + 180 * i, -157f - 169f * (1 - scale), 0);
                figure.Position = MathUtil.ConvertNGUI2PosTk2dPos(pos);

                GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
                obj.transform.position = figure.Position;
                obj.transform.localScale = new Vector3(100, 100, 1);
                obj.layer = BattleCameraDef.LAYER_TK_2D_UI;
                m_OBjs.Add(obj);
                m_list.Add(figure);
            }
            m_Start = false;
            m_LoadSpeed = 0f;
        }

    }

    void LateUpdate()
    {
        if (m_loadComplete)
        {
            DestroyTime -= Time.deltaTime;
        }
        // In the last second the figures are set fully transparent every frame. Below zero they
        // are released, the cubes are destroyed and the cycle restarts.
        if (m_loadComplete && DestroyTime < 1)
        {
            foreach (UnitFigure item in m_list)
            {
                item.Color = new Color(1, 1, 1, 0);
            }
        }
        if (m_loadComplete && DestroyTime < 0)
        {
            foreach (UnitFigure item in m_list)
            {
                item.DeInit();
            }
            foreach (var item in m_OBjs)
            {
                GameObject.Destroy(item);
            }
            m_loadComplete = false;
            m_Start = true;
            m_loadCount = 0;
            m_list.Clear();
        }
    }

    private void FigureCallback(dalmetorAnimator animator)
    {
        ++m_loadCount;
        SmoothMoves.BoneAnimation fig = animator.GetComponentInChildren<SmoothMoves.BoneAnimation>();
        // Only the first problem found is logged, both on screen through NGUIDebug and to the
        // console.
        if (fig.mMaterials[0] == null)
        {
            NGUIDebug.Log(animator.name + "  mat is null");
            Debug.LogError(animator.name + "  mat is null");
        }
        else if (fig.mMaterials[0].mainTexture == null)
        {
            NGUIDebug.Log(animator.name + "  tex is null");
            Debug.LogError(animator.name + "  tex is null");
        }
        else if (fig.mMeshColor != Color.white)
        {
            NGUIDebug.Log(animator.name + "  sm2d" + animator.aColor.ToString());
            Debug.LogError(animator.name + "  sm2d" + animator.aColor.ToString());
        }
        if (m_loadCount == reqCount)
        {
            m_loadComplete = true;
            DestroyTime = 5f;
        }
    }

    void OnGUI()
    {
        m_Start = GUILayout.Toggle(m_Start, "DebugUnitFigure");
    }
}
