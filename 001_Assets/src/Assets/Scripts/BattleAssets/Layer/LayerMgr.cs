/*
 * Turns a layer code from TK_UNIT_DEAD to TK_MAIN_SKILL, plus a y position, into a depth value.
 * Dead units and main skills get fixed depths. The three unit layers scale y by
 * BattleSysConf.UnitPosZScale and shift the result by 50, 0 or -50; for example, a scaled y of 200
 * gives 250, 200 and 150.
 */
using UnityEngine;


class LayerMgr
{
    public const int TK_UNIT_DEAD = 10;
    public const int TK_UNIT_FOOT = 11;
    public const int TK_UNIT = 12;
    public const int TK_UNIT_FRONT = 13;
    public const int TK_MAIN_SKILL = 14;

    static int[] m_Layers = new int[]{
        600, 300, 100, 50
    };

    public static float GetLayer(int layer, float y)
    {
        // Codes outside 10 to 14 are logged and return y unchanged.
        if (layer > TK_MAIN_SKILL || layer < TK_UNIT_DEAD)
        {
            Logger.LogError("the layer is invalid layer:" + layer);
            return y;
        }

        switch (layer)
        {
            case TK_UNIT_DEAD:
                {
                    return m_Layers[0];
                }
            case TK_UNIT_FOOT:
                {
                    return (y * BattleSysConf.UnitPosZScale) + 50;
                }
            case TK_UNIT:
                {
                    return (y * BattleSysConf.UnitPosZScale);
                }
            case TK_UNIT_FRONT:
                {
                    return (y * BattleSysConf.UnitPosZScale) - 50;
                }
            case TK_MAIN_SKILL:
                {
                    return m_Layers[3];
                }
        }

        return m_Layers[3];
    }

}
