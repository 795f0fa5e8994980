/*
 * Shows a tooltip with a name and a description for an item config or for a hero or monster id,
 * and hides it when given null or zero. All callers share one static instance, and every text goes
 * through App.UI's tooltip.
 */
using UnityEngine;

/// <summary>
/// 按住道具/英雄/怪物图标时显示的名称和说明(用NGUIRoot上的Tooltip)，松开时隐藏
/// </summary>
class EquipToolTip : BaseFrame
{
    private static EquipToolTip s_instance = new EquipToolTip();

    public static EquipToolTip Instance
    {
        get { return s_instance; }
    }

    public EquipToolTip() : base(FrameID.EQUIP_TOOLTIP, "EquipToolTip") { }

    /// <summary>
    /// 道具说明，conf为null时隐藏
    /// </summary>
    public void Show(ItemConfig conf)
    {
        if (conf == null)
        {
            Hide();
            return;
        }
        ShowText(conf.name, conf.desc);
    }

    /// <summary>
    /// 英雄或怪物说明，id为0时隐藏
    /// </summary>
    public void Show(int id)
    {
        Show(id, false);
    }

    /// <summary>
    /// 英雄或怪物说明，isBoss时id为boss(怪物)，id为0时隐藏
    /// </summary>
    public void Show(int id, bool isBoss)
    {
        if (id == 0)
        {
            Hide();
            return;
        }

        // The hero table is checked first unless isBoss is set, so an id found in both tables
        // shows the hero text; isBoss goes straight to the monster table.
        if (!isBoss && HeroConfig.dic.ContainsKey(id))
        {
            ShowText(HeroConfig.dic[id].name, HeroConfig.dic[id].desc);
        }
        else if (MonsterConfig.dic.ContainsKey(id))
        {
            ShowText(MonsterConfig.dic[id].name, MonsterConfig.dic[id].desc);
        }
    }

    private void ShowText(string name, string desc)
    {
        // Config text stores line breaks as a literal backslash-n, so they are turned into real
        // newlines; the name always sits on the first line.
        App.UI.ShowTooltip(name + "\n" + desc.Replace("\\n", "\n"), Vector3.zero);
    }

    private void Hide()
    {
        // Hiding is skipped while the UI root is not loaded.
        if (App.UI.RootLoaded)
        {
            App.UI.HideTooltip();
        }
    }
}
