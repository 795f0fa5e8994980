/*
 * Slides one treasure panel up and down on button clicks. Awake records the panel's start position
 * and clip. Start hooks both buttons to ChangeFrame, which flips the direction and begins a slide.
 * Update moves the panel one step per frame until deltaRecord passes scrollEndPos or
 * scrollStartPos, and Reset returns it to the recorded start.
 */
using System;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

// 夺宝分铜钱,元宝,幸运几个大区域
/// <summary>
/// 抽卡主界面
/// </summary>
public class TreasurePartNGUI : MonoBehaviour
{
	/// <summary>
	/// 下方抽卡按钮面板的状态
	/// </summary>
	private enum FrameState
	{
		step0 = 0,
		step1 = 1
	}

	// 动效速度
	public float scrollSpeed = -0.1f;

    #region 前端配置obj
#pragma warning disable 414
    public UIEventListener buttonShowDown;
	public UIEventListener buttonShowUp;
	public UIPanel panelShow;
	public UILabel labelGoldNum;
	public UILabel labelShowDown;
	public UILabel labelTip;
    public UISprite spriteImgTip;
    public string strPayedHintSprName;
    public string strNoPayedHintSprName;

	public UIEventListener buttonBuyOne;
	public UIEventListener buttonBuyTen;
	public UILabel labelBuyOneLeftTime;
	public UILabel labelBuySingleText;
    public UILabel labelSinglePayNum;
	public UILabel labelBuyTenTip;
	public UILabel labelBuyTenText;
	public UILabel labelBuyTenPayNum;

    private FrameState nowState = FrameState.step0;  // 前端状态
    public float scrollStartPos;
    public float scrollEndPos;
    // 是否正在进行动画
    bool scrolling = false;
    // 动效量
    float deltaRecord = 0.0f;
    // 初始状态的bar上的clip，用于设置偏移量
    Vector4 originClipRect;
    // 初始状态的bar位置，用于比较当前位置
    Vector3 originPos;

#pragma warning restore 414
    #endregion

	void Awake()
	{
		// Recorded in Awake so that the values exist before any click. Update and Reset snap back
		// relative to them.
		originClipRect = panelShow.clipRange;
		originPos = panelShow.transform.localPosition;

	}
    void Start()
    {
        nowState = FrameState.step0;
        buttonShowDown.onClick += ChangeFrame;
        buttonShowUp.onClick += ChangeFrame;
		
    }

    void Update()
    {
        if (scrolling)
        {
            deltaRecord += scrollSpeed;
            panelShow.transform.localPosition += new Vector3(0, scrollSpeed, 0);
            // The clip center moves opposite to the panel, so the visible window stays in place
            // while the content slides.
            panelShow.clipRange += new Vector4(0, -scrollSpeed, 0, 0);
            // Example: with scrollSpeed 10 and scrollEndPos 25, deltaRecord goes 10, 20, 30. On
            // the third frame the panel snaps to originPos.y + 25 and the clip to origin - 25,
            // which drops the 5 overshoot.
            if (scrollSpeed > 0 && deltaRecord >= scrollEndPos)
            {
                scrolling = false;
                panelShow.transform.localPosition = originPos + new Vector3(0, scrollEndPos, 0);
                panelShow.clipRange = originClipRect + new Vector4(0, -scrollEndPos, 0, 0);
            }
            else if (scrollSpeed < 0 && deltaRecord <= scrollStartPos)
            {
                scrolling = false;
                panelShow.transform.localPosition = originPos + new Vector3(0, scrollStartPos, 0);
                panelShow.clipRange = originClipRect + new Vector4(0, -scrollStartPos, 0, 0);
            }
        }
    }

    /// <summary>
    /// 呈现状态下的Frame, 负责上方抽卡面板的下移动画
    /// </summary>
    private void ChangeFrame(GameObject go)
	{
		// Clicks during a slide are ignored, so a slide always finishes before the direction can
		// flip again.
		if (scrolling)
		{
			return;
		}

        scrolling = true;//开启动效
        scrollSpeed *= -1;//动效反向
    }

	/// <summary>
	/// 重置状态
	/// </summary>
	public void Reset()
	{
		// Leaves scrolling and the sign of scrollSpeed unchanged, so the next click flips from the
		// last direction.
		panelShow.transform.localPosition = originPos;
		panelShow.clipRange = originClipRect;
		deltaRecord = 0;
	}
}
