/*
 * Applies rune updates to App.Prop and refreshes the runestone frame when it is active. One
 * handler stores fragment count and power and shows the power change. Another replaces cast runes
 * by index, and a third updates bag runes in place by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuneCmder
{
    internal void UpdateRuneFragPower(int fragCount, int power)
    {
        App.Prop.Player.RuneFrag = fragCount;
        int oldPower = App.Prop.Player.RunePower;
        // The delta is taken before the overwrite. 100 to 120 shows green "+20", and 120 to 100
        // shows red "-20" because the negative number carries its own sign; no change shows
        // nothing.
        int delta = power - oldPower;
        App.Prop.Player.RunePower = power;
        RunestoneFrame runestoneFrame = App.UI.GetActivedFrame(FrameID.RUNESTONE_FRAME) as RunestoneFrame;
        if (runestoneFrame != null)
        {
            runestoneFrame.Refresh();
            if (delta != 0)
            {
                runestoneFrame.PlayStrAdd((delta > 0 ? "[00ff00]Rune Energy+" : "[ff0000]Rune Energy") + delta);
            }
        }
    }

    internal void RuneCastAdd(RuneWrap[] runeWraps, int[] idx)
    {
        // Matches are collected first and removed afterwards, because removing from CastRuneList
        // inside its own foreach would throw.
        List<RuneProp> oldProps = new List<RuneProp>();
        foreach (var id in idx)
        {
            foreach (var prop in App.Prop.CastRuneList)
            {
                if (id == prop.Idx)
                {
                    oldProps.Add(prop);
                }
            }
        }
        foreach (var item in oldProps)
        {
            App.Prop.CastRuneList.Remove(item);
        }
        // New runes are appended at the end, not placed at the removed entries' positions.
        foreach (var runeWrap in runeWraps)
        {
            RuneProp prop = new RuneProp();
            prop.ParseWrap(runeWrap);
            App.Prop.CastRuneList.Add(prop);
        }
        RunestoneFrame runestoneFrame = App.UI.GetActivedFrame(FrameID.RUNESTONE_FRAME) as RunestoneFrame;
        if (runestoneFrame != null)
        {
            runestoneFrame.RefreshCasting();
        }
    }

    internal void RuneBagAdd(RuneWrap[] runeWraps, int[] idx)
    {
        // Listed bag entries are not removed; instead their RuneId is set to 0.
        foreach (var id in idx)
        {
            foreach (var prop in App.Prop.RuneProps)
            {
                if (id == prop.Idx)
                {
                    prop.RuneId = 0;
                }
            }
        }
        foreach (var runeWrap in runeWraps)
        {
            bool updated = false;
            RuneProp prop = new RuneProp();
            prop.ParseWrap(runeWrap);

            // A wrap whose idx matches an existing entry replaces that entry in place; otherwise
            // it is appended.
            for (int i = 0; i < App.Prop.RuneProps.Count; i++)
            {
                if (App.Prop.RuneProps[i].Idx == runeWrap.idx)
                {
                    App.Prop.RuneProps[i] = prop;
                    updated = true;
                    break;
                }
            }
            if (!updated)
            {
                App.Prop.RuneProps.Add(prop);
            }
        }
        RunestoneFrame runestoneFrame = App.UI.GetActivedFrame(FrameID.RUNESTONE_FRAME) as RunestoneFrame;
        if (runestoneFrame != null)
        {
            runestoneFrame.RefreshBag();
        }
    }
}
