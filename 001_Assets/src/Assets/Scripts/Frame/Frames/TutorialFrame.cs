/*
 * Stores the tutorial tip and the story dialogue in fields so callers can set them even before the
 * UI object exists; Refresh applies whatever is stored once Script is available. Tip and dialogue
 * are independent, each with its own visibility flag. Clicking the story background runs the
 * pending completion callback at most once.
 */
using System;
using UnityEngine;

/// <summary>
/// 新手引导界面：提示框(ShowTip/HideTip)和剧情对话(ShowDialogue/HideDialogue)。
/// 界面可能还在加载，显示的内容先记下，加载完成后在Refresh里显示
/// </summary>
class TutorialFrame : BaseFrame
{
    public TutorialFrame() : base(FrameID.TUTORIAL_FRAME, "TutorialFrame") { }

    private TutorialFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<TutorialFrameNGUI>() : null; }
    }

    private bool _showTip = false;
    private string _tip = string.Empty;
    private Vector3 _tipOffset = Vector3.zero;
    private ANIM_DIR _tipDir;

    private bool _showDialogue = false;
    private int _dialogueID = 0;
    private Action _onDialogueFinished;

    public override void Init()
    {
        if (Script)
        {
            Script.storyBGListener.onClick = delegate(GameObject go)
            {
                // The callback is cleared before it runs, so a second click cannot fire it again;
                // if the callback calls ShowDialogue, the new callback it sets is kept.
                Action onFinished = _onDialogueFinished;
                _onDialogueFinished = null;
                if (onFinished != null)
                {
                    onFinished();
                }
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.hintObj.SetActive(_showTip);
            if (_showTip)
            {
                // Literal backslash-n in the tip becomes a line break.
                Script.hintInfoLabel.text = _tip.Replace("\\n", "\n");
                Script.hintObj.transform.localPosition = _tipOffset;
            }

            Script.storyObj.SetActive(_showDialogue);
            // An unknown dialogue ID leaves the story panel visible with its previous text.
            if (_showDialogue && DialogueConfig.dic.ContainsKey(_dialogueID))
            {
                DialogueConfig conf = DialogueConfig.dic[_dialogueID];
                string unitName = string.Empty;
                // The name stays empty when the unit ID is not in the matching hero or monster
                // config.
                if (conf.isHero && HeroConfig.dic.ContainsKey(conf.unitID))
                {
                    unitName = HeroConfig.dic[conf.unitID].name;
                }
                else if (!conf.isHero && MonsterConfig.dic.ContainsKey(conf.unitID))
                {
                    unitName = MonsterConfig.dic[conf.unitID].name;
                }
                // 英雄在左边，怪物在右边
                Script.leftDummyObj.SetActive(conf.isHero);
                Script.rightDummyObj.SetActive(!conf.isHero);
                Script.leftHeroNameLabel.text = conf.isHero ? unitName : string.Empty;
                Script.rightHeroNameLabel.text = conf.isHero ? string.Empty : unitName;
                Script.storyInfoLabel.text = conf.content.Replace("\\n", "\n");
            }
        }
    }

    public void ShowTip(string tip, Vector3 offset, ANIM_DIR dir)
    {
        _showTip = true;
        _tip = tip;
        _tipOffset = offset;
        _tipDir = dir;
        Refresh();
    }

    public void HideTip()
    {
        _showTip = false;
        Refresh();
    }

    /// <summary>
    /// 显示一句对话(DialogueConfig)，点击后回调onFinished
    /// </summary>
    public void ShowDialogue(int dialogueID, Action onFinished)
    {
        _showDialogue = true;
        _dialogueID = dialogueID;
        _onDialogueFinished = onFinished;
        Refresh();
    }

    public void HideDialogue()
    {
        _showDialogue = false;
        // Dropping the callback keeps a later background click from finishing a dialogue that is
        // already hidden.
        _onDialogueFinished = null;
        Refresh();
    }
}
