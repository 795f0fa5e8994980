/*
 * Holds four labels, one UITexture and two listeners, with no methods.
 */
using UnityEngine;

class PlayerChallengeNGUI : MonoBehaviour
{
	public UILabel				LabNameLabel;
	public UIEventListener		IconListener;
	public UITexture			PlayIconTexture;
	public UILabel				LvLabel;
	public UILabel				RankLabel;
	public UIEventListener		BtnChallengeListener;
    public UILabel              FightingLabel;
}
