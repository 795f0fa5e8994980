/*
 * Adds to BossOpenTime the start-battle click handler, which opens TeamFrame through
 * ActiveFrameByBoss.
 */
using UnityEngine;

partial class BossOpenTime
{
    // 开始挑战: 进入boss队伍界面
    void OnStartBattle(GameObject obj)
    {
        TeamFrame.ActiveFrameByBoss();
    }
}
