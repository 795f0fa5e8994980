/*
 * Holds two button listeners, a grid and a title label, with no logic.
 */
using UnityEngine;

class OperaingAwardItemNGUI : MonoBehaviour{
	public UIEventListener		BtnGetAwardListener;
	public UIEventListener		BtnRechargeListener;
	public UIGrid				ItemGridGrid;
	public UILabel 				TitleLabel;
	
}
