/*
 * Snapshots a unit's POW to CRT_MAG_GROW stats so they can be compared later. CompareAttrs returns
 * only the stats whose value changed, each as new minus old.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UnitPropAttr
{
    private Dictionary<UnitProp.PropDef, double> _attrs = new Dictionary<UnitProp.PropDef, double>();

    /// <summary>
    /// Values are read once here; later changes to the unit do not reach this copy.
    /// </summary>
    public UnitPropAttr(UnitProp unit)
    {
        for (int i = (int)UnitProp.PropDef.POW; i <= (int)UnitProp.PropDef.CRT_MAG_GROW; ++i)
        {
            _attrs.Add((UnitProp.PropDef)i, unit.GetProp((UnitProp.PropDef)i));
        }
    }

    public double GetProp(UnitProp.PropDef pt)
    {
        return _attrs.ContainsKey(pt) ? _attrs[pt] : 0;
    }

    public static Dictionary<UnitProp.PropDef, double> CompareAttrs(UnitProp oldUnit, UnitProp newUnit)
    {
        return CompareAttrs(new UnitPropAttr(oldUnit), new UnitPropAttr(newUnit));
    }

    public static Dictionary<UnitProp.PropDef, double> CompareAttrs(UnitPropAttr oldAttr, UnitPropAttr newAttr)
    {
        Dictionary<UnitProp.PropDef, double> result = new Dictionary<UnitProp.PropDef, double>();

        for (int i = (int)UnitProp.PropDef.POW; i <= (int)UnitProp.PropDef.CRT_MAG_GROW; ++i)
        {
            UnitProp.PropDef pt = (UnitProp.PropDef)i;
            double oldValue = oldAttr.GetProp(pt);
            double newValue = newAttr.GetProp(pt);
            // Differences up to 1e-7 count as equal. POW going from 10 to 12.5 yields an entry of
            // 2.5, and a drop yields a negative entry.
            if (Math.Abs(oldValue - newValue) > 1.0E-7)
            {
                result.Add(pt, newValue - oldValue);
            }
        }

        return result;
    }
}
