/*
 * Loss screen: Exit returns to the hall, Data opens the battle data frame, and every Refresh picks
 * two random hint sprites.
 */
using UnityEngine;
using UnityFramework;
using UnityFramework.Resource;


class BattleLossFrame : BaseFrame
{
	public BattleLossFrame()
		: base(FrameID.BATTLE_LOSS_FRAME, "BattleLossFrame")
	{
	}

	public BattleLossFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<BattleLossFrameNGUI>() : null; } }
	public BattleState BattleState { get { return App.State.GetState(StateID.BATTLE_STATE) as BattleState; } }

	public override void Init()
	{
		if (Script)
		{
			Script.BtnExitListener.onClick = delegate(GameObject go)
			{
				HallState.LeaveBattleToHall();
			};
			Script.BtnDataListener.onClick = delegate (GameObject go)
			{
				App.UI.Active(FrameID.BATTLE_DATA_FRAME);
			};
		}

		base.Init();
	}

	public override void Refresh()
	{
		base.Refresh();
		if (Script)
		{
			// The upper bound is exclusive, so the first hint is 1–3 and the second 4–6 and they
			// never match; 2 and 5 give "lose_tishi_02" and "lose_tishi_05".
			int ranHint1 = Random.Range(1, 4);
			int ranHint2 = Random.Range(4, 7);
			Script.LossHintSprite[0].spriteName = "lose_tishi_0" + ranHint1;
			Script.LossHintSprite[1].spriteName = "lose_tishi_0" + ranHint2;
		}
	}
}
