/*
 * Pages a data list into copies of a template under a UIGrid. Setting dataProvider resets to the
 * first page and calls RefreshPage. RefreshPage runs the one-time Init, destroys the previous
 * page's items, clones the template for each entry on the page, hands each clone and its data to
 * OnInitListItemData, and shows or hides the arrow buttons. Arrow clicks go through TurnPage.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 分页列表：设置dataProvider后，用条目模板生成当前页的条目并交给OnInitListItemData填充；
/// 翻页按钮切换页面并通知OnClickButton
/// </summary>
public class PageListScript : MonoBehaviour
{
    public delegate void InitListItemData(GameObject item, System.Object data);

    public GameObject ItemTmpObj;          //条目模板
    public UIGrid ItemGrid;
    public UIEventListener BtnPrevListener;
    public UIEventListener BtnNextListener;
    public int PageSize = 8;

    public InitListItemData OnInitListItemData;
    public UIEventListener.VoidDelegate OnClickButton;

    private List<System.Object> m_dataList = new List<System.Object>();
    private List<GameObject> m_itemObjs = new List<GameObject>();
    private int m_page = 0;
    private bool m_inited = false;

    public List<System.Object> dataProvider
    {
        get { return m_dataList; }
        set
        {
            // A null value becomes an empty list, so PageCount and RefreshPage never see null.
            m_dataList = value != null ? value : new List<System.Object>();
            m_page = 0;
            RefreshPage();
        }
    }

    public int PageCount
    {
        // Rounds up and never returns less than one page: 17 items at PageSize 8 give (17 + 7) / 8
        // = 3, and 0 items give 1.
        get { return Mathf.Max(1, (m_dataList.Count + PageSize - 1) / PageSize); }
    }

    void Init()
    {
        if (m_inited)
        {
            return;
        }
        m_inited = true;

        if (ItemTmpObj)
        {
            ItemTmpObj.SetActive(false);
        }
        if (BtnPrevListener)
        {
            BtnPrevListener.onClick = delegate(GameObject go) { TurnPage(go, -1); };
        }
        if (BtnNextListener)
        {
            BtnNextListener.onClick = delegate(GameObject go) { TurnPage(go, 1); };
        }
    }

    void TurnPage(GameObject go, int step)
    {
        // On the first or last page the clamp leaves the page unchanged, so the click neither
        // calls OnClickButton nor rebuilds the page.
        int page = Mathf.Clamp(m_page + step, 0, PageCount - 1);
        if (page == m_page)
        {
            return;
        }
        m_page = page;
        if (OnClickButton != null)
        {
            OnClickButton(go);
        }
        RefreshPage();
    }

    void RefreshPage()
    {
        Init();

        for (int i = 0; i < m_itemObjs.Count; i++)
        {
            Destroy(m_itemObjs[i]);
        }
        m_itemObjs.Clear();

        int start = m_page * PageSize;
        for (int i = start; i < m_dataList.Count && i < start + PageSize; i++)
        {
            GameObject obj = Instantiate(ItemTmpObj) as GameObject;
            obj.transform.parent = ItemGrid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            // Each name is the data index padded to four digits, e.g. 12 gives "0012", so name
            // order follows data order.
            obj.name = i.ToString("D4");
            obj.SetActive(true);
            m_itemObjs.Add(obj);
            if (OnInitListItemData != null)
            {
                OnInitListItemData(obj, m_dataList[i]);
            }
        }
        ItemGrid.repositionNow = true;

        if (BtnPrevListener)
        {
            // Each arrow is shown only when there is a page in its direction.
            BtnPrevListener.gameObject.SetActive(m_page > 0);
        }
        if (BtnNextListener)
        {
            BtnNextListener.gameObject.SetActive(m_page < PageCount - 1);
        }
    }
}
