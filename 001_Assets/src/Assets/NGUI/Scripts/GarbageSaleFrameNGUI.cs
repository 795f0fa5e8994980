using UnityEngine;

/// <summary>
/// Holds a mask listener, an item grid, a coin label and a sale listener; no logic.
/// </summary>
class GarbageSaleFrameNGUI : MonoBehaviour
{
    public UIEventListener      MaskListener;
    public UIGrid               ItemGridGrid;
    public UILabel              CoinLabel;
    public UIEventListener      BtnSaleListener;
}
