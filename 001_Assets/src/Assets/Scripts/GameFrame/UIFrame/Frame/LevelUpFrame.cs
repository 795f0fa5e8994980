/*
 * Shows a player level-up summary: old and new level, hero level cap, vigor and maximum vigor,
 * taken from LevelConfig. RefreshData stores the values and marks them pending. TryActive opens
 * the frame only while they are pending and clears the flag, so each RefreshData opens it at most
 * once. Clicking the mask closes it.
 */
using UnityEngine;

class LevelUpFrame : BaseFrame
{
    private int _oldLv = 0;
    private int _newLv = 0;
    private int _vigorOld = 0;
    private bool _isRefreshed = false;

    public LevelUpFrame()
        : base(FrameID.LEVEL_UP_FRAME, "LevelUpFrame")
    {
    }

    private LevelUpFrameNGUI Script
    {
        get
        {
            return FrameObj ? FrameObj.GetComponent<LevelUpFrameNGUI>() : null;
        }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.MaskListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.LvOldLabel.transform.parent.gameObject : null, true, null);
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.LvOldLabel.transform.parent.gameObject : null, false, delegate(GameObject go)
        {
            base.DeActive();
        });
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            // Both levels must be keys in LevelConfig.dic, or Refresh throws.
            LevelConfig oldConf = LevelConfig.dic[_oldLv];
            LevelConfig newConf = LevelConfig.dic[_newLv];

            Script.LvOldLabel.text = _oldLv.ToString();
            Script.LvNewLabel.text = _newLv.ToString();
            Script.LvHeroOldLabel.text = oldConf.maxHeroLv.ToString();
            Script.LvHeroNewLabel.text = newConf.maxHeroLv.ToString();

            Script.VigorOldLabel.text = _vigorOld.ToString();
            // New vigor is the old vigor plus the new level's rewardVigor: 50 plus 20 shows 70.
            Script.VigorNewLabel.text = (_vigorOld + newConf.rewardVigor).ToString();
            Script.VigorMaxOldLabel.text = oldConf.maxVigor.ToString();
            Script.VigorMaxNewLabel.text = newConf.maxVigor.ToString();
        }
    }

    public static void RefreshData(int oldLv, int newLv, int oldVigor)
    {
        LevelUpFrame frame = App.UI.GetFrame(FrameID.LEVEL_UP_FRAME) as LevelUpFrame;
        if (frame != null)
        {
            frame._oldLv = oldLv;
            frame._newLv = newLv;
            frame._vigorOld = oldVigor;
            frame._isRefreshed = true;
        }
    }

    public static void TryActive()
    {
        LevelUpFrame frame = App.UI.GetFrame(FrameID.LEVEL_UP_FRAME) as LevelUpFrame;
        if (frame != null)
        {
            // Without a preceding RefreshData, nothing is opened.
            if (!frame._isRefreshed)
            {
                return;
            }
            frame._isRefreshed = false;
            App.UI.Active(FrameID.LEVEL_UP_FRAME);
        }
    }
}
