/*
 * Shows a catalog of every equipment config, filtered by a tab and sorted by required level. Each
 * tab checkbox stores its index and calls Refresh, which rebuilds the list's dataProvider. The
 * list then calls OnInitListItemData once per entry.
 */
using System.Collections.Generic;
using UnityEngine;

class EquipExibitionFrame : BaseFrame
{
    public EquipExibitionFrame():base(FrameID.EQUIP_EXIBITION_FRAME, "EquipExibitionFrame")
    {
    }

    EquipExibitionFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<EquipExibitionFrameNGUI>() : null; }
    }

    int m_tabIndex;
    /// <summary>
    /// Maps a tab index to the property type it filters by. Index 0 maps to -1, which means no
    /// filter, so the array must have an entry for every tab checkbox.
    /// </summary>
    int[] m_tabId2PropType = new int[]{ -1, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16 };
    bool m_bFirstChange = true;

    public override void Init()
    {
        if (Script)
        {
            Script.BtnBackListener.gameObject.SetActive(false);
            for(int i=0;i<Script.RowTabCheckbox.Length;i++)
            {
                InitTab(i, Script.RowTabCheckbox[i]);
            }
            Script.equipListScript.OnInitListItemData = OnInitListItemData;
            Script.equipListScript.OnClickButton = (go) =>
            {
                AudioMgr.PlaySE("flip_book_page");
            };
        }

        base.Init();
    }

    void InitTab(int idx, UICheckbox cb)
    {
        UILabel lab = cb.GetComponentInChildren<UILabel>();
        // The first checked state plays no sound, and later tab changes play the filter sound. The
        // label color is set on every state change, checked or not.
        cb.onStateChange = (state) =>
        {
            if(state)
            {
                m_tabIndex = idx;
                Refresh();
                if (m_bFirstChange)
                {
                    m_bFirstChange = false;
                }
                else
                {
					AudioMgr.PlaySE("common_change_filter");
                }
            }
            lab.color = state ? new Color(1.0f, 0.98f, 0.79f) : new Color(0.93f, 0.97f, 1.0f);
        };
    }

    void OnInitListItemData(GameObject obj, System.Object data)
    {
        EquipExibitionItemScript script = obj.GetComponent<EquipExibitionItemScript>();
		obj.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);

        EquipConfig eConf = data as EquipConfig;
        if (eConf != null && script != null)
        {
            // Equipment is revealed only once the player reaches lvFind. Until then the icon is
            // hidden, a placeholder is shown, and the text shows lvRequred, which is a separate
            // field.
            if(App.Prop.Player.Level>=eConf.lvFind)
            {
                ItemProp.RefreshUI(script.Icon, ItemConfig.dic[eConf.id]);
                script.None.enabled = false;
                script.EquipName.text = eConf.name;
                script.Icon.Listener.onClick = (go) =>
                {
                    EquipHintFrame.ActiveFrame(App.Prop.GetItemByID(eConf.id), null, -1);
                };
            }
            else
            {
                NGUITools.SetActive(script.Icon.gameObject, false);
                script.None.enabled = true;
                script.EquipName.text = string.Format("[00dc86]lv.{0}{1}", eConf.lvRequred, TextConfig.dic[10011].value);
            }
        }
    }

    public override void Active()
    {
        base.Active();
        if (Script)
        {
        }
    }

    public override void DeActive()
    {
        base.DeActive();
        Release();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.equipListScript.dataProvider = GetEquipList(m_tabId2PropType[m_tabIndex]);
        }
    }

    List<System.Object> GetEquipList(int propID)
    {
        List<System.Object> list = new List<object>();
        foreach (EquipConfig eConf in EquipConfig.arr)
        {
            // A negative propID adds every config.
            if (propID < 0)
            {
                list.Add(eConf);
            }
            else if (NeedAdd(eConf, propID))
            {
                list.Add(eConf);
            }
        }
        list.Sort(SoryByLevel);
        return list;
    }

    /// <summary>
    /// Orders configs by ascending lvRequred. Equal levels compare as 0.
    /// </summary>
    static int SoryByLevel(System.Object obj1, System.Object obj2)
    {
        if ((obj1 as EquipConfig).lvRequred < (obj2 as EquipConfig).lvRequred)
        {
            return -1;
        }
        if ((obj1 as EquipConfig).lvRequred > (obj2 as EquipConfig).lvRequred)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// A config matches only if it lists the property and has a positive value at the same index in
    /// propValues. A property id with no matching value is skipped.
    /// </summary>
    bool NeedAdd(EquipConfig conf, int propID)
    {
        for (int i = 0; i < conf.propIDs.Length; i++)
        {
            if (conf.propIDs[i] == propID)
            {
                if (i < conf.propValues.Length)
                {
                    if (conf.propValues[i] > 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
