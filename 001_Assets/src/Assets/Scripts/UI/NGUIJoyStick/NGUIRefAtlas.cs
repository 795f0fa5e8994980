using UnityEngine;

/// <summary>
/// 标记: 界面加载时(UIMgr.AttachUIObj), 此对象上的UISprite/UIPopupList的图集换成NGUIRoot中名为AtlasName的公共图集
/// (AtlasName为空时用CommonAtlas)
/// </summary>
[AddComponentMenu("NGUI_EX/NGUI Ref Atlas")]
public class NGUIRefAtlas : MonoBehaviour
{
    public string AtlasName = string.Empty;
}
