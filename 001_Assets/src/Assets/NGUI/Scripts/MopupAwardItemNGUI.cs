/*
 * Holds three UILabel references and one UIGrid, and is used as a field type by
 * MopUpHintFrameNGUI.
 */
using UnityEngine;

class MopupAwardItemNGUI : MonoBehaviour{

    public UILabel MultiExpLabel;
    public UILabel MultiCoinLabel;
    public UIGrid MultiItemsGrid;
    public UILabel MutiItemTitleLabel;
	
}
