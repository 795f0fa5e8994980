/// <summary>
/// Client-side proxy that turns each game action into a server request: every method boxes its
/// arguments, in parameter order, into an object array and passes that array with a fixed integer
/// to AppInvoker.CallServer. No method returns a value or keeps state of its own. The integers come
/// in blocks by feature, such as mail in 100–103 and hero calls in 200–214, and no two methods
/// share one. Methods with the same argument shape therefore differ only by that integer.
/// </summary>
class AppImpl : AppInterface {

	// 发送GM命令
	public void gm( string cmds)
	{
		// The command text is the only element, so even an empty string is sent as a one-element
		// payload.
		object[] args = {cmds, };
		// 0 opens the player block, which runs in steps of one up to 14.
		AppInvoker.CallServer(0, args);
	}

	// 玩家登录
	public void playerAuth( string account, string version, string createDev, bool isAttach, string platfrom, string retention1, string retention2, string retention3, string retention4, string retention5, string retention6)
	{
		// The array has eleven elements in parameter order, with the bool isAttach boxed between
		// createDev and platfrom; reordering the parameters changes which value sits at each
		// position.
		object[] args = {account, version, createDev, isAttach, platfrom, retention1, retention2, retention3, retention4, retention5, retention6, };
		AppInvoker.CallServer(1, args);
	}

	// 玩家创建账号
	public void playerCreate( long accountUID, string uname, int createID, int leaderIdx)
	{
		object[] args = {accountUID, uname, createID, leaderIdx, };
		// Boxing keeps the runtime types in the array: accountUID stays a long, and createID and
		// leaderIdx stay ints.
		AppInvoker.CallServer(2, args);
	}

	// 玩家退出游戏
	public void playerLogout()
	{
		object[] args = {};
		// Calls without parameters still pass an empty array, not null.
		AppInvoker.CallServer(3, args);
	}

	// 请求公告信息
	public void announcement()
	{
		object[] args = {};
		AppInvoker.CallServer(4, args);
	}

	// 玩家统计增加
	public void playerStatIncrease( int statID, int count)
	{
		object[] args = {statID, count, };
		AppInvoker.CallServer(5, args);
	}

	// 玩家统计最大值
	public void playerStatMax( int statID, int value)
	{
		object[] args = {statID, value, };
		AppInvoker.CallServer(6, args);
	}

	// 玩家心跳同步
	public void playerSyncTime()
	{
		object[] args = {};
		AppInvoker.CallServer(7, args);
	}

	// 玩家改名
	public void playerResetName( string name)
	{
		object[] args = {name, };
		AppInvoker.CallServer(8, args);
	}

	// 玩家绑定账号
	public void playerAttachAccount( string attachAccount, string retention1)
	{
		object[] args = {attachAccount, retention1, };
		AppInvoker.CallServer(9, args);
	}

	// 玩家充值
	public void playerRecharge( RechargeWrap rechargeWrap)
	{
		// The RechargeWrap instance goes into the array as one element and is not unpacked here.
		object[] args = {rechargeWrap, };
		AppInvoker.CallServer(10, args);
	}

	// 玩家换头像
	public void playerResetIcon( string icon)
	{
		object[] args = {icon, };
		AppInvoker.CallServer(11, args);
	}

	// 重连:类似playerAuth
	public void playerReconnect( string account, bool isAttach)
	{
		object[] args = {account, isAttach, };
		// Only two values are sent, account and isAttach, against eleven in playerAuth.
		AppInvoker.CallServer(12, args);
	}

	// 玩家签到
	public void playerSign( int action)
	{
		object[] args = {action, };
		AppInvoker.CallServer(13, args);
	}

	// 玩家领取每日基金
	public void playerGetFundBonus()
	{
		object[] args = {};
		AppInvoker.CallServer(14, args);
	}

	// 玩家邮件收取
	public void mailGetAwards( long mailUID)
	{
		object[] args = {mailUID, };
		// mailGetAwards and mailRemove both send a single long, so only 100 versus 101 tells them
		// apart.
		AppInvoker.CallServer(100, args);
	}

	// 玩家邮件删除
	public void mailRemove( long mailUID)
	{
		object[] args = {mailUID, };
		AppInvoker.CallServer(101, args);
	}

	// 玩家邮件清空
	public void mailClear()
	{
		object[] args = {};
		AppInvoker.CallServer(102, args);
	}

	// 玩家邮件发送
	public void mailSend( string[] toAccountNames, string title, string content)
	{
		// toAccountNames travels as a single array element, so the payload has three elements
		// whatever the number of recipients.
		object[] args = {toAccountNames, title, content, };
		AppInvoker.CallServer(103, args);
	}

	// 解锁英雄
	public void heroUnlock( int heroID)
	{
		object[] args = {heroID, };
		AppInvoker.CallServer(200, args);
	}

	// 英雄进阶
	public void heroEvolution( long heroUID)
	{
		object[] args = {heroUID, };
		AppInvoker.CallServer(201, args);
	}

	// 英雄装备
	public void heroEquip( long heroUID, int equipID)
	{
		object[] args = {heroUID, equipID, };
		AppInvoker.CallServer(202, args);
	}

	// 转职
	public void heroAdvanced( long heroUID)
	{
		object[] args = {heroUID, };
		AppInvoker.CallServer(203, args);
	}

	// 英雄设置队伍
	public void heroTeams( int teamID, long[] heroUIDs)
	{
		object[] args = {teamID, heroUIDs, };
		AppInvoker.CallServer(204, args);
	}

	// 英雄吃材料
	public void heroUseItem( long heroUID, int itemID, int count)
	{
		object[] args = {heroUID, itemID, count, };
		AppInvoker.CallServer(205, args);
	}

	// 装备附魔
	public void heroEquipEnch( int[] itemIDs, int[] itemIDCounts, long heroUID, int equipID, int consume)
	{
		// The payload has five elements: the two int arrays stay separate, followed by heroUID,
		// equipID and consume.
		object[] args = {itemIDs, itemIDCounts, heroUID, equipID, consume, };
		AppInvoker.CallServer(206, args);
	}

	// 升级技能
	public void heroSkillUp( int skillID, int heroID)
	{
		object[] args = {skillID, heroID, };
		AppInvoker.CallServer(207, args);
	}

	// 解锁皮肤
	public void heroUnlockSkin( long heroUID, int skinID)
	{
		object[] args = {heroUID, skinID, };
		// The skin calls use 210 to 214 inside the hero block.
		AppInvoker.CallServer(210, args);
	}

	// 使用皮肤
	public void heroSetSkinIdx( long heroUID, int skinIdx)
	{
		object[] args = {heroUID, skinIdx, };
		AppInvoker.CallServer(211, args);
	}

	// 皮肤强化
	public void heroStrengthSkin( long heroUID, int skinID, bool useGold)
	{
		object[] args = {heroUID, skinID, useGold, };
		AppInvoker.CallServer(212, args);
	}

	// 皮肤传承
	public void heroTransferSkin( long srcHeroUID, int srcSkinID, long destHeroUID, int destSkinID)
	{
		object[] args = {srcHeroUID, srcSkinID, destHeroUID, destSkinID, };
		// The source hero and skin come before the destination hero and skin, and swapping the
		// pairs swaps their positions in the payload.
		AppInvoker.CallServer(213, args);
	}

	// 皮肤强化
	public void heroStrengthSkinAuto( long heroUID, int skinID, int destLv)
	{
		object[] args = {heroUID, skinID, destLv, };
		// Unlike heroStrengthSkin, the third element here is the int destLv rather than a bool.
		AppInvoker.CallServer(214, args);
	}

	// 道具合成
	public void itemSynthesis( int itemID)
	{
		object[] args = {itemID, };
		AppInvoker.CallServer(300, args);
	}

	// 道具出售
	public void itemSale( int itemID, int count)
	{
		object[] args = {itemID, count, };
		AppInvoker.CallServer(301, args);
	}

	// 副本战斗开始
	public void pveBattleStart( int pveID, long[] heroUIDs)
	{
		object[] args = {pveID, heroUIDs, };
		AppInvoker.CallServer(400, args);
	}

	// 副本战斗结束
	public void pveBattleWin( int pveID, int appraisal)
	{
		object[] args = {pveID, appraisal, };
		AppInvoker.CallServer(401, args);
	}

	// 副本扫荡
	public void pveRaids( int pveID, int times)
	{
		object[] args = {pveID, times, };
		AppInvoker.CallServer(402, args);
	}

	// 创建PVP队伍
	public void pvpCreateTeam( string name, long[] heroUIDs)
	{
		object[] args = {name, heroUIDs, };
		AppInvoker.CallServer(500, args);
	}

	// pvp战斗开始
	public void pvpBattleStart( long[] heroUIDs, int challengeRank)
	{
		object[] args = {heroUIDs, challengeRank, };
		// The hero array comes first here, while pvpCreateTeam and pveBattleStart put it second.
		AppInvoker.CallServer(501, args);
	}

	// pvp挑战队伍
	public void pvpChallengeTeams()
	{
		object[] args = {};
		AppInvoker.CallServer(502, args);
	}

	// pvp get the top 3 team
	public void pvpGetTops()
	{
		object[] args = {};
		AppInvoker.CallServer(503, args);
	}

	// pvp report
	public void pvpReplay( long reportUID)
	{
		object[] args = {reportUID, };
		AppInvoker.CallServer(504, args);
	}

	// 卡池
	public void gachaSingleLoto( int gachaID)
	{
		object[] args = {gachaID, };
		// gachaSingleLoto and gachaTenLoto send the same one-int payload, and only 600 versus 601
		// separates them.
		AppInvoker.CallServer(600, args);
	}

	// 卡池10连
	public void gachaTenLoto( int gachaID)
	{
		object[] args = {gachaID, };
		AppInvoker.CallServer(601, args);
	}

	// 获取热点卡池
	public void gachaGetHot()
	{
		object[] args = {};
		AppInvoker.CallServer(602, args);
	}

	// 幸运转盘信息
	public void luckPlateInfo()
	{
		object[] args = {};
		AppInvoker.CallServer(650, args);
	}

	// 幸运转盘抽奖
	public void luckPlateLoto()
	{
		object[] args = {};
		AppInvoker.CallServer(651, args);
	}

	// 幸运转盘换一批
	public void luckPlateRefresh()
	{
		object[] args = {};
		AppInvoker.CallServer(652, args);
	}

	// 幸运转盘购买
	public void luckPlateBuy( int count)
	{
		object[] args = {count, };
		AppInvoker.CallServer(653, args);
	}

	// 购买体力
	public void buyEnergy()
	{
		object[] args = {};
		AppInvoker.CallServer(700, args);
	}

	// 购买灵力
	public void buySp()
	{
		object[] args = {};
		AppInvoker.CallServer(701, args);
	}

	// 购买金币
	public void buyCoin()
	{
		object[] args = {};
		AppInvoker.CallServer(702, args);
	}

	// 购买pvp次数
	public void buyPVP()
	{
		object[] args = {};
		AppInvoker.CallServer(703, args);
	}

	// 购买扫荡次数
	public void buyRaid( int amount)
	{
		object[] args = {amount, };
		AppInvoker.CallServer(704, args);
	}

	// 副本购买次数
	public void buyPVECount( int pveID)
	{
		object[] args = {pveID, };
		AppInvoker.CallServer(705, args);
	}

	// pvp offline notification
	public void pvpNotice( string notifyId)
	{
		object[] args = {notifyId, };
		AppInvoker.CallServer(710, args);
	}

	// 任务领取
	public void taskReward( int taskID)
	{
		object[] args = {taskID, };
		AppInvoker.CallServer(800, args);
	}

	// 活动任务领取
	public void actTaskReward( int actLv)
	{
		object[] args = {actLv, };
		AppInvoker.CallServer(850, args);
	}

	// 商店打开
	public void openShop( int shopID)
	{
		object[] args = {shopID, };
		AppInvoker.CallServer(901, args);
	}

	// 商店刷新
	public void refreshShop( int shopID)
	{
		object[] args = {shopID, };
		AppInvoker.CallServer(902, args);
	}

	// 商店购买
	public void buyShopItem( int shopID, long uid)
	{
		object[] args = {shopID, uid, };
		// The item is identified by a long uid sent after the int shopID.
		AppInvoker.CallServer(903, args);
	}

	// 启动商店购买：低级商店、高级商店、公会商店等
	public void buyShop( int shopID)
	{
		object[] args = {shopID, };
		AppInvoker.CallServer(904, args);
	}

	// 重置挑战进度
	public void campReset()
	{
		object[] args = {};
		AppInvoker.CallServer(1000, args);
	}

	// 挑战开始
	public void campBattleStart( int campID, long[] heroUIDs)
	{
		object[] args = {campID, heroUIDs, };
		AppInvoker.CallServer(1001, args);
	}

	// 挑战结束
	public void campBattleEnd( int campID, bool win, long[] heroUIDs, double[] selfHPs, double[] selfEPs, long[] enemyUIDS, double[] enemyHPs, double[] enemyEPs)
	{
		object[] args = {campID, win, heroUIDs, selfHPs, selfEPs, enemyUIDS, enemyHPs, enemyEPs, };
		// The payload has eight elements: campID and the win flag, then the own side's UIDs, HP
		// and EP arrays, then the enemy's UIDs, HP and EP arrays.
		AppInvoker.CallServer(1002, args);
	}

	// 挑战领取一键奖励
	public void campGetBonus( int campID)
	{
		object[] args = {campID, };
		AppInvoker.CallServer(1003, args);
	}

	// 副本重置
	public void restPveElite( int pveID)
	{
		object[] args = {pveID, };
		AppInvoker.CallServer(1100, args);
	}

	// 激活码奖励
	public void getAcAward( string Activation)
	{
		object[] args = {Activation, };
		AppInvoker.CallServer(1200, args);
	}

	// 用户支付
	public void buyGoodsM( string sessionID, string goodID)
	{
		object[] args = {sessionID, goodID, };
		// Both values are strings, with sessionID first.
		AppInvoker.CallServer(1300, args);
	}

	// 拉取对应频道最近的消息
	public void GetChatMessages( int channelId)
	{
		object[] args = {channelId, };
		AppInvoker.CallServer(1400, args);
	}

	// 用户发送消息到指定频道
	public void SendChatMessage( int channelId, string content)
	{
		object[] args = {channelId, content, };
		// channelId comes first, matching GetChatMessages, where it is the only element.
		AppInvoker.CallServer(1401, args);
	}

	// 用户符文分解请求
	public void RuneDecompose( int idxBag)
	{
		object[] args = {idxBag, };
		AppInvoker.CallServer(1500, args);
	}

	// 用户符文批量分解请求
	public void RuneMultiDecompose()
	{
		object[] args = {};
		AppInvoker.CallServer(1501, args);
	}

	// 用户符文升级请求
	public void RuneUpgrade( long heroUID, int heroRuneIdx)
	{
		object[] args = {heroUID, heroRuneIdx, };
		AppInvoker.CallServer(1502, args);
	}

	// 用户符文装备请求
	public void RuneEquip( int idxBag, long heroUID, int heroRuneIdx)
	{
		object[] args = {idxBag, heroUID, heroRuneIdx, };
		// The bag index comes first, followed by the hero UID and heroRuneIdx.
		AppInvoker.CallServer(1503, args);
	}

	// 用户符文铸造单次请求
	public void RuneCast()
	{
		object[] args = {};
		AppInvoker.CallServer(1504, args);
	}

	// 用户符文铸造多次请求
	public void RuneMultiCast()
	{
		object[] args = {};
		AppInvoker.CallServer(1505, args);
	}

	// 用户符文铸造重置请求
	public void RuneCastReset()
	{
		object[] args = {};
		AppInvoker.CallServer(1506, args);
	}

	// 进入Boss战斗
	public void BossStartBattle( long[] heroUIDs)
	{
		object[] args = {heroUIDs, };
		AppInvoker.CallServer(1600, args);
	}

	// 增幅
	public void BossBoost( bool useGold)
	{
		object[] args = {useGold, };
		// One boxed bool is the whole payload.
		AppInvoker.CallServer(1601, args);
	}

	// 战鼓复活
	public void BossRevive()
	{
		object[] args = {};
		AppInvoker.CallServer(1602, args);
	}

	// Boss信息
	public void BossInfo()
	{
		object[] args = {};
		AppInvoker.CallServer(1603, args);
	}

	// 活动KA列表
	public void ActivityList()
	{
		object[] args = {};
		AppInvoker.CallServer(1701, args);
	}

	// 领取奖励
	public void ActivityReceiveAward( long uid, int gradeId)
	{
		object[] args = {uid, gradeId, };
		// The activity block starts at 1701 with ActivityList; this call sends a long uid and then
		// an int gradeId.
		AppInvoker.CallServer(1702, args);
	}

	// 运营活动列表
	public void actSystemList()
	{
		object[] args = {};
		// 1800 is the highest integer in the class, and this call sends an empty payload.
		AppInvoker.CallServer(1800, args);
	}


}
