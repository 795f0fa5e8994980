/*
 * Carries no values for the boss frame; Clone returns a fresh instance.
 */
using UnityEngine;


class BossData : UIData
{
    public BossData() : base(FrameID.BOSS_FRAME)
    {
    }

    public override UIData Clone()
    {
        return new BossData();
    }
}
