/*
 * Holds references grouped under MultipleObj and SingleObj, plus one MopupAwardItemNGUI, whose
 * shown fields are labels and a grid. It has no methods.
 */
using UnityEngine;

class MopUpHintFrameNGUI : MonoBehaviour{

    public UIEventListener BtnBackListener;
	public GameObject MultipleObj;
	public UILabel MultiCoinLabel;
    public UIGrid MultiItemsGrid;
    public UIGrid MultipleItemContainerGrid;
	public UILabel ExpLabel;
	public UILabel CoinLabel;
    public UIGrid ExtraItemsGrid;
    public UIGrid ItemsGrid;
	public GameObject SingleObj;
    public MopupAwardItemNGUI MopupAwardItem;
}
