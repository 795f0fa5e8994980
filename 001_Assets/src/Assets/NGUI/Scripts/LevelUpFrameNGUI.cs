/*
 * Holds one listener and eight UILabel references in old and new pairs. It has no methods, so each
 * label shows whatever other code writes into it.
 */
using UnityEngine;

class LevelUpFrameNGUI : MonoBehaviour{
    public UIEventListener  MaskListener;
    public UILabel          LvHeroNewLabel;
    public UILabel          LvOldLabel;
    public UILabel          LvNewLabel;
    public UILabel          LvHeroOldLabel;
    public UILabel          VigorMaxNewLabel;
    public UILabel          VigorOldLabel;
    public UILabel          VigorNewLabel;
    public UILabel          VigorMaxOldLabel;

}
