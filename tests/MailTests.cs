/*
 * Drives the mail box, chat room and news ticker through the running game client and the
 * in-process server, checking both what the screens show and what the server's stored player
 * holds. Each test logs in a fresh account through GameSession, so it starts with exactly the
 * welcome mail. Tests that need chat first take that mail's award through TakeWelcomeAward to
 * reach the chat level. Frames are found by FrameID and widgets by hierarchy path, and every wait
 * asserts the result of GameSession.StepUntil. Server state is read and edited directly through
 * Server.Store, without going through the network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Mail, chat and the news ticker, played as a player plays them (GameSession: the login screen,
// the client's own network code, the server stand-in in-process): the mail box and its welcome mail, the
// chat room's channels, and the news the server's console sends; then the rules they rest on.
[Collection("engine")]
public class MailTests
{
    /// <summary>
    /// The server GameSession runs, so the tests see and edit the same store the client talks to.
    /// </summary>
    static GameServer Server { get { return GameSession.Server; } }

    static PlayerData ServerPlayer(string account)
    {
        // Finds the player by the id AndroidSdk derives from the account name. Tests later write
        // fields of the returned object, such as gold, and expect the next request to see the
        // change.
        return Server.Store.Find(AndroidSdk.UserId(account), false);
    }

    static bool Shows(FrameID id)
    {
        // GetActivedFrame returns the frame only while it is active, and Loaded must also be set,
        // so a frame that is still loading does not count as shown.
        var frame = App.UI.GetActivedFrame(id) as BaseFrame;
        return frame != null && frame.Loaded;
    }

    // The texts of the active labels of a frame, in hierarchy order.
    static List<string> Texts(FrameID id)
    {
        // Uses GetFrame rather than GetActivedFrame; the activeInHierarchy filter below keeps
        // hidden parts of the frame from adding texts.
        GameObject obj = ((BaseFrame)App.UI.GetFrame(id)).FrameObj;
        return obj.GetComponentsInChildren<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToList();
    }

    static void OpenMailBox()
    {
        // Returns only once the mail frame is loaded, so callers can read its labels right away.
        GameSession.Click("BtnMailListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.EMAIL_FRAME)));
    }

    // The chat from the hall's button, slid out with the talk button (the frame stays slid out between logins).
    static void OpenChat()
    {
        GameSession.Click("BtnChatListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.CHATROOM_FRAME)));
        // The talk button's normal sprite tells whether the panel is already slid out. Clicking
        // only when it is not keeps a second call from sliding it back in.
        if (GameSession.Shown("BtnTalkListener").GetComponent<UIImageButton>().normalSprite != "main_liaotian2_button")
        {
            GameSession.Click("BtnTalkListener");
        }
    }

    // A channel's tab clicked into the checked state (the tabs are no radio group here, so a checked tab
    // is unchecked first).
    static void Channel(int channel)
    {
        string tab = "ChatRoomFrame/OffsetObj/RowTabCheckbox/" + channel;
        // A checked tab gets two clicks, unchecked then checked again; an unchecked tab gets one.
        if (GameSession.Shown(tab).GetComponent<UICheckbox>().isChecked) GameSession.Click(tab);
        GameSession.Click(tab);
    }

    // The welcome mail's award taken as the mail box takes it: the player reaches the level chat needs.
    static void TakeWelcomeAward()
    {
        // Calls the remote directly, on the first mail, which for a new account is the welcome
        // mail. The wait needs both the empty list and the chat level, so later chat requests are
        // not refused for level.
        App.RPC.Remote.mailGetAwards(App.Prop.Mails[0].UID);
        Assert.True(GameSession.StepUntil(() => App.Prop.Mails.Count == 0 && App.Prop.Player.Level >= PlayerInitConfig.arr[0].chatLvLimit));
    }

    // The arguments of the client's next answer named name, the answers before it passed over.
    static object[] Next(ServerTests.TestClient client, string name)
    {
        // TestClient.Next removes the oldest answer before it asserts the name. A mismatch throws
        // EqualException, which is swallowed here, so the loop moves on to the next answer. If the
        // named answer never comes, Next's timeout assertion throws a different exception, and
        // that ends the loop.
        while (true)
        {
            try
            {
                return client.Next(name);
            }
            catch (Xunit.Sdk.EqualException)
            {
            }
        }
    }

    static string LastMessage()
    {
        // Reads the grid's last child, the newest message. A system entry gives only its content;
        // a player's entry gives "name: content", the form the tests compare against.
        Transform grid = GameSession.Shown("ChatRoomFrame/OffsetObj/DragPanel/GridGrid").transform;
        TalkItemNGUI item = grid.GetChild(grid.childCount - 1).GetComponent<TalkItemNGUI>();
        return item.System.activeSelf ? item.SystemContent.text : item.NameLabel.text + ": " + item.ContentLabel.text;
    }

    [Fact]
    public void WelcomeMailIsReadAndItsAwardTakenInTheMailBox()
    {
        // A new account holds exactly one mail on the server, and the client shows the unread-mail
        // hint for it.
        string account = GameSession.LoginNewAccount();
        MailWrap welcome = Assert.Single(ServerPlayer(account).Full.mails);
        Assert.True(App.HintManager.ContainsThisTypeHint(HintType.UnReadMail));

        OpenMailBox();
        Assert.Equal(welcome.title, GameSession.Label("EmailFrame/MailGridGrid/00/MailTitleLabel"));
        Assert.NotNull(GameSession.Shown("MailGridGrid/00/NewObj"));
        Assert.NotNull(GameSession.Shown("MailGridGrid/00/AttachObj"));

        // Opening the mail shows its content and marks it read: both the New marker on row 00 and
        // the unread hint go away.
        GameSession.Click("EmailFrame/MailGridGrid/00");
        Assert.Equal(welcome.content, GameSession.Label("EmailFrame/ContentObj/ContentLabel"));
        Assert.Null(GameSession.Shown("MailGridGrid/00/NewObj"));
        Assert.False(App.HintManager.ContainsThisTypeHint(HintType.UnReadMail));
        Assert.Null(GameSession.Shown("BtnRemoveListener"));

        // The award raises the level, so both the award hint and the level-up frame must appear.
        // After that, the server's and the client's mail lists are empty, and the hall's gold,
        // coin and level labels match the server's player.
        GameSession.Click("BtnGetAwardsListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.AWARD_HINT_FRAME) && Shows(FrameID.LEVEL_UP_FRAME)));
        PlayerWrap w = ServerPlayer(account).Player;
        Assert.Empty(ServerPlayer(account).Full.mails);
        Assert.Empty(App.Prop.Mails);
        Assert.Null(GameSession.Shown("EmailFrame/MailGridGrid/00"));
        Assert.Null(GameSession.Shown("EmailFrame/ContentObj"));
        Assert.Equal(w.gold.ToString(), GameSession.Label("HallFrame/TopObj/GoldLabel"));
        Assert.Equal(w.coin.ToString(), GameSession.Label("HallFrame/TopObj/CoinLabel"));
        Assert.Equal(w.level.ToString(), GameSession.Label("HallFrame/TopObj/LevelLabel"));
        // The level task ("Rising Commander") counts the new level.
        Assert.True(GameSession.StepUntil(() => App.Prop.GetTaskByID(104).Progress == w.level));
        // The award hint lists the mail's title, then "x" plus each award count, then the OK
        // button's text, in hierarchy order. For example, counts {100, 5} give the title, "x100",
        // "x5", "OK".
        Assert.Equal(new[] { welcome.title }.Concat(welcome.awardCounts.Select(n => "x" + n)).Concat(new[] { "OK" }), Texts(FrameID.AWARD_HINT_FRAME));
        // The old level is 1, the level a new account starts at.
        Assert.Equal("1", GameSession.Label("LevelUpFrame/Offset/LvOldLabel"));
        Assert.Equal(w.level.ToString(), GameSession.Label("LevelUpFrame/Offset/LvNewLabel"));
        Assert.Equal(w.vigor.ToString(), GameSession.Label("LevelUpFrame/Offset/VigorNewLabel"));

        // The frames are closed from the top down: level-up, then award hint, then mail box. The
        // wait needs all three gone.
        GameSession.Click("LevelUpFrame/MaskListener");
        GameSession.Click("AwardHintFrame/BtnBackListener");
        GameSession.Click("EmailFrame/BtnCloseListener");
        Assert.True(GameSession.StepUntil(() => !Shows(FrameID.AWARD_HINT_FRAME) && !Shows(FrameID.LEVEL_UP_FRAME) && !Shows(FrameID.EMAIL_FRAME)));
        Assert.NotNull(GameSession.Shown("BtnMailListener"));
    }

    [Fact]
    public void AwardsAreTakenOnceAndClearingKeepsTheMailsThatHoldAwards()
    {
        string account = GameSession.LoginNewAccount();
        PlayerData p = ServerPlayer(account);
        long welcome = p.Full.mails[0].uid;
        // Two mails are written straight into the server's store: a note with empty award arrays,
        // and a gift of 7 coin.
        var note = new MailWrap { uid = p.NewUid(), title = "note", sysTime = "2030-01-01 12:00:00", awardTypes = new int[0], awardCounts = new int[0], awardItems = new int[0], awardItemCounts = new int[0] };
        var gift = new MailWrap { uid = p.NewUid(), title = "gift", sysTime = "2030-01-01 12:00:00", awardTypes = new[] { (int)PlayerProp.AwardType.COIN }, awardCounts = new[] { 7 }, awardItems = new int[0], awardItemCounts = new int[0] };
        p.Full.mails = p.Full.mails.Concat(new[] { note, gift }).ToArray();
        // Logging in again is what delivers the edited list to the client, hence the count of 3.
        GameSession.Login(account);
        Assert.Equal(3, App.Prop.Mails.Count);

        App.RPC.Remote.mailGetAwards(welcome);
        Assert.True(GameSession.StepUntil(() => App.Prop.GetMailByID(welcome) == null));
        // After the welcome award, the client's gold must match the server's; the value is kept to
        // show the refusals below credit nothing.
        long gold = p.Player.gold;
        Assert.Equal(gold, App.Prop.Player.Gold);

        // Taken already, and a mail without awards: refused, nothing credited.
        App.RPC.Remote.mailGetAwards(welcome);
        // Each refusal is told apart by waiting for its own error text: the welcome mail is
        // already gone, and the note holds no award.
        Assert.True(GameSession.StepUntil(() => GameSession.Label("ErrorMsg/Label") == "no such mail"));
        App.RPC.Remote.mailGetAwards(note.uid);
        Assert.True(GameSession.StepUntil(() => GameSession.Label("ErrorMsg/Label") == "this mail holds no award"));
        Assert.Equal(gold, p.Player.gold);
        // Two mails remain on the server: the note and the gift.
        Assert.Equal(2, p.Full.mails.Length);

        // Clear, confirmed in the yes/no box: the note goes, the gift stays.
        OpenMailBox();
        // Clearing first asks for confirmation in the message frame with text 2110; the clear is
        // only sent on the Yes click.
        GameSession.Click("BtnClearListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.MSG_FRAME)));
        Assert.Equal(TextConfig.dic[2110].value, GameSession.Label("MsgFrame/Offset/LabDescLabel"));
        GameSession.Click("BtnYesListener");
        Assert.True(GameSession.StepUntil(() => App.Prop.GetMailByID(note.uid) == null));
        // Only the gift's uid stays on the server, and the grid shows it alone in row 00, with no
        // row 01.
        Assert.Equal(new[] { gift.uid }, p.Full.mails.Select(m => m.uid));
        Assert.Equal("gift", GameSession.Label("EmailFrame/MailGridGrid/00/MailTitleLabel"));
        Assert.Null(GameSession.Shown("EmailFrame/MailGridGrid/01"));

        // Removing a mail gives nothing of it.
        long coin = p.Player.coin;
        // Removing the gift drops it without crediting its 7 coin, so the coin balance is
        // unchanged.
        App.RPC.Remote.mailRemove(gift.uid);
        Assert.True(GameSession.StepUntil(() => App.Prop.Mails.Count == 0));
        Assert.Empty(p.Full.mails);
        Assert.Equal(coin, p.Player.coin);
        HallFrame.ClickBack();
    }

    [Fact]
    public void ChatMessageReachesEveryPlayerOnline()
    {
        GameSession.LoginNewAccount();
        TakeWelcomeAward();
        // A raw second client joins under a random name, so it is a new account on every run.
        using (var other = new ServerTests.TestClient(Server.Port))
        {
            other.Auth("listener_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            // Its PlayerEnterCreate is read off; the broadcast is looked for after it.
            Next(other, "PlayerEnterCreate");

            OpenChat();
            Channel(0);
            // Typing fails the assert if the input is not there, for example while the channel is
            // not yet selected.
            Assert.True(UIInput.Type(GameSession.Shown("ChatRoomFrame/OffsetObj/EditObj/Input"), "hello all"));
            GameSession.Click("BtnSendListener");

            // The sender sees its own message at the bottom as "name: hello all", the input is
            // cleared, and the free counter drops by one; with a chatLimit of 5 it shows "(4)".
            Assert.True(GameSession.StepUntil(() => LastMessage() == App.Prop.Player.Name + ": hello all"));
            Assert.Equal(string.Empty, GameSession.Shown("ChatRoomFrame/OffsetObj/EditObj/Input").GetComponent<UIInput>().text);
            Assert.Equal("(" + (PlayerInitConfig.arr[0].chatLimit - 1) + ")", GameSession.Label("ChatRoomFrame/OffsetObj/FreeLabel"));
            // The listener skips its other answers until PostChatMessage. Its first argument is an
            // array holding just this message, carrying the sender's name, the text and the
            // sender's level.
            var message = ((MessageWrap[])Next(other, "PostChatMessage")[0]).Single();
            Assert.Equal(App.Prop.Player.Name, message.name);
            Assert.Equal("hello all", message.content);
            Assert.Equal(App.Prop.Player.Level, message.lv);
        }
        HallFrame.ClickBack();
    }

    [Fact]
    public void NewsFromTheServerConsoleShowsInTheSystemChannel()
    {
        GameSession.LoginNewAccount();
        // The random suffix makes the news unique, so matching the last entry cannot pass on an
        // older item.
        string news = "news " + Guid.NewGuid().ToString("N").Substring(0, 8);

        // The first word is the console command; the rest, which here itself starts with "news ",
        // is expected back as the whole content.
        Server.Command("news " + news);
        // System messages are kept under key 1 of App.Prop.MsgWraps. The key is checked first,
        // since Last on a missing key would throw.
        Assert.True(GameSession.StepUntil(() => App.Prop.MsgWraps.ContainsKey(1) && App.Prop.MsgWraps[1].Last().content == news));
        // The hall ticker may take longer to show the news, so this wait is given a longer limit
        // of 30.
        Assert.True(GameSession.StepUntil(() => GameSession.Label("HallFrame/NewsObj/NewsLabel") == news, 30f));

        OpenChat();
        Channel(1);
        Assert.True(GameSession.StepUntil(() => LastMessage() == news));
        // The system channel shows no input box; the server refuses player writes there too, as
        // the level test checks.
        Assert.Null(GameSession.Shown("ChatRoomFrame/OffsetObj/EditObj"));
        Channel(0);
        HallFrame.ClickBack();
    }

    [Fact]
    public void ChatNeedsTheLevelIsFreeForTheDaysCountAndThenCostsGold()
    {
        string account = GameSession.LoginNewAccount();
        PlayerData p = ServerPlayer(account);
        PlayerInitConfig init = PlayerInitConfig.arr[0];

        // A new account is below chatLvLimit, so the first send is refused with a message naming
        // that level.
        App.RPC.Remote.SendChatMessage(0, "too young");
        Assert.True(GameSession.StepUntil(() => GameSession.Label("ErrorMsg/Label") == "chat opens at level " + init.chatLvLimit));
        TakeWelcomeAward();
        long gold = p.Player.gold;

        // Sends chatLimit + 1 messages, waiting on ChatCount after each. Only the last one, past
        // the free count, costs gold. For example, with a chatLimit of 5, messages 1 to 5 are free
        // and message 6 costs chatCost.
        for (int i = 1; i <= init.chatLimit + 1; i++)
        {
            App.RPC.Remote.SendChatMessage(0, "m" + i);
            // The for variable is shared across iterations, so it is copied for each lambda to
            // wait on its own count.
            int sent = i;
            Assert.True(GameSession.StepUntil(() => App.Prop.Player.ChatCount == sent));
        }
        Assert.Equal(gold - init.chatCost, p.Player.gold);
        Assert.True(GameSession.StepUntil(() => App.Prop.Player.Gold == gold - init.chatCost));

        // Too little gold for a paid message; players do not write in the system channel.
        p.Player.gold = init.chatCost - 1;
        App.RPC.Remote.SendChatMessage(0, "broke");
        Assert.True(GameSession.StepUntil(() => GameSession.Label("ErrorMsg/Label") == "not enough gold"));
        App.RPC.Remote.SendChatMessage(1, "system");
        Assert.True(GameSession.StepUntil(() => GameSession.Label("ErrorMsg/Label") == "players cannot write in the system channel"));
        // Neither refused message is counted: chatCount stays at chatLimit + 1.
        Assert.Equal(init.chatLimit + 1, p.Player.chatCount);

        // A new day: free again.
        Func<long> realTime = Server.Now;
        // Moves the server clock a day ahead so the daily count starts over. The finally block
        // restores the real clock even if an assert fails.
        Server.Now = () => realTime() + 24L * 3600 * 1000;
        try
        {
            App.RPC.Remote.SendChatMessage(0, "tomorrow");
            Assert.True(GameSession.StepUntil(() => App.Prop.Player.ChatCount == 1));
            // The day's first message is free again, so gold stays at chatCost - 1.
            Assert.Equal(init.chatCost - 1, p.Player.gold);
        }
        finally
        {
            Server.Now = realTime;
        }
    }

    [Fact]
    public void ChatRoomRefusesLongAndFilteredMessagesBeforeSending()
    {
        string account = GameSession.LoginNewAccount();
        TakeWelcomeAward();
        OpenChat();
        Channel(0);
        GameSession.Step(0.5f);   // the word list loads meanwhile, as it does while a player types
        // 41 characters; the chat room refuses the message before sending and shows text 10009.
        GameInput("x" + new string('y', 40));
        Assert.Equal(TextConfig.dic[10009].value, GameSession.Label("MsgFrame/Offset/LabDescLabel"));
        GameSession.Click("BtnOkListener");

        // The filter catches mixed case, so this shows text 10010 and nothing is sent.
        GameInput("what the SHIT");
        Assert.Equal(TextConfig.dic[10010].value, GameSession.Label("MsgFrame/Offset/LabDescLabel"));
        GameSession.Click("BtnOkListener");
        GameSession.Step(0.5f);
        // The server's chat count stays 0, so neither refused message reached it.
        Assert.Equal(0, ServerPlayer(account).Player.chatCount);

        bool found;
        // Each matched word is masked with one asterisk per character, whatever its case; found
        // tells whether any word matched.
        Assert.Equal("a ******** and ****, ************!", DFA.FilterWords("a dickhead and Shit, MotherFucker!", out found));
        Assert.True(found);
        Assert.Equal("fine words", DFA.FilterWords("fine words", out found));
        Assert.False(found);
        HallFrame.ClickBack();
    }

    /// <summary>
    /// Types into the chat input and sends, then waits for the message frame, where the client
    /// shows a refusal.
    /// </summary>
    static void GameInput(string text)
    {
        Assert.True(UIInput.Type(GameSession.Shown("ChatRoomFrame/OffsetObj/EditObj/Input"), text));
        GameSession.Click("BtnSendListener");
        Assert.True(GameSession.StepUntil(() => Shows(FrameID.MSG_FRAME)));
    }
}
