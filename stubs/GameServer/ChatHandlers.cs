// Stands in for the game's server: the chat room, the news ticker and the push registration. Channel 0 is
// the players' (world) channel, channel 1 the system's: it holds the news, and players do not write in it
// (ChatRoomFrame hides the input there). Each channel keeps its last 30 messages, as the client does.
//   GetChatMessages(channel)          -> PostChatMessage(the channel's messages), and on a new day
//                                        PlayerUpdateChatCount(0, the last message's time)
//   SendChatMessage(channel, content) -> PostChatMessage([the message]) to every player logged in, then to the
//        sender PlayerUpdateChatCount(messages sent today, now). PlayerInitConfig: chatLimit messages a day are
//        free, each one after them costs chatCost gold (PlayerUpdateGold); a player under level chatLvLimit
//        cannot chat. PlayerError, and nothing sent, for: the system channel, a level under chatLvLimit,
//        too little gold, an empty message or one longer than the client allows (40 characters).
//   News(text) (the console's "news TEXT") -> PostNewsTickerMsg([text]) to every player logged in; the client
//        shows it in the system channel, which keeps it too
//   pvpNotice(id)                     -> keeps the player's push id (PlayerData.NotifyId), ArenaTeamNotifyIdChange(0)
//                                        (the stand-in pushes nothing)
using System;
using System.Collections.Generic;

internal partial class Handlers
{
    const int WorldChannel = 0;
    const int SystemChannel = 1;
    const int ChatKept = 30;
    const int ChatMaxLength = 40;

    readonly Dictionary<int, List<MessageWrap>> _chat = new Dictionary<int, List<MessageWrap>>();

    public void GetChatMessages(Session s, int channelId)
    {
        CheckChannel(channelId);
        s.Client.PostChatMessage(Channel(channelId).ToArray());
        PlayerWrap w = PlayerOf(s).Player;
        if (w.chatCount > 0 && NewChatDay(w))
        {
            w.chatCount = 0;
            s.Client.PlayerUpdateChatCount(w.chatCount, w.lastChatTime);
        }
    }

    public void SendChatMessage(Session s, int channelId, string content)
    {
        PlayerData p = PlayerOf(s);
        PlayerWrap w = p.Player;
        PlayerInitConfig init = PlayerInitConfig.arr[0];
        CheckChannel(channelId);
        if (channelId == SystemChannel) throw new InvalidOperationException("players cannot write in the system channel");
        if (w.level < init.chatLvLimit) throw new InvalidOperationException("chat opens at level " + init.chatLvLimit);
        if (string.IsNullOrEmpty(content) || content.Length > ChatMaxLength) throw new InvalidOperationException("a message has 1 to " + ChatMaxLength + " characters");
        if (NewChatDay(w)) w.chatCount = 0;
        bool free = w.chatCount < init.chatLimit;
        if (!free && w.gold < init.chatCost) throw new InvalidOperationException("not enough gold");

        if (!free)
        {
            w.gold -= init.chatCost;
            s.Client.PlayerUpdateGold(w.gold);
        }
        w.chatCount++;
        w.lastChatTime = Now;
        var message = new MessageWrap { channelId = channelId, name = w.name, lv = w.level, icon = w.icon, content = content, time = Now };
        Post(message);
        foreach (Session other in _server.LoggedIn) other.Client.PostChatMessage(new[] { message });
        s.Client.PlayerUpdateChatCount(w.chatCount, w.lastChatTime);
    }

    public void pvpNotice(Session s, string notifyId)
    {
        // "<bundle id>,<is iOS>,<push registration id, empty when the player turned notifications off>"
        PlayerData p = PlayerOf(s);
        p.NotifyId = notifyId;
        s.Client.ArenaTeamNotifyIdChange(0);
    }

    // A news ticker for every player logged in.
    internal void News(string text)
    {
        Post(new MessageWrap { channelId = SystemChannel, name = string.Empty, content = text, time = Now });
        foreach (Session s in _server.LoggedIn) s.Client.PostNewsTickerMsg(new[] { new NewsTickerMsgWrap { content = text } });
    }

    // The day's messages count from 0 again on a new day (the server's local day).
    bool NewChatDay(PlayerWrap w)
    {
        return LocalTime(w.lastChatTime).Date != LocalTime(Now).Date;
    }

    static void CheckChannel(int channelId)
    {
        if (channelId != WorldChannel && channelId != SystemChannel) throw new InvalidOperationException("no chat channel " + channelId);
    }

    List<MessageWrap> Channel(int channelId)
    {
        List<MessageWrap> list;
        if (!_chat.TryGetValue(channelId, out list)) _chat.Add(channelId, list = new List<MessageWrap>());
        return list;
    }

    void Post(MessageWrap message)
    {
        List<MessageWrap> list = Channel(message.channelId);
        list.Add(message);
        if (list.Count > ChatKept) list.RemoveAt(0);
    }
}
