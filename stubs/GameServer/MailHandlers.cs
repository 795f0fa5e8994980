// Stands in for the game's server: the mail requests. A mail's awards are PlayerProp.AwardType values
// (awardTypes/awardCounts) and items (awardItems/awardItemCounts). They are taken once, and taking them
// removes the mail (the client's MailAdd only adds: a mail cannot be updated in place). The client reads
// mails on its own: no request marks a mail read.
//   a new player       -> one welcome mail with an award (NewPlayer puts WelcomeMail in its FullPlayerWrap)
//   mailGetAwards(uid) -> the awards (PlayerUpdateGold/Coin/LevelExp..., ItemAddOrUpdate), then
//                         MailRemove([uid]); PlayerError for a mail the player does not have or one without
//                         awards
//   mailRemove(uid)    -> MailRemove([uid]); PlayerError for a mail the player does not have
//   mailClear()        -> MailRemove(the mails without awards); mails whose awards are not taken stay
using System;
using System.Collections.Generic;
using System.Globalization;

internal partial class Handlers
{
    // The welcome mail's award: gold, coin, and the exp of the first two levels (a level-up).
    static readonly int[] WelcomeAwardTypes = { (int)PlayerProp.AwardType.GOLD, (int)PlayerProp.AwardType.COIN, (int)PlayerProp.AwardType.EXP };
    static readonly int[] WelcomeAwardCounts = { 50, 1000, 100 };

    public void mailGetAwards(Session s, long mailUID)
    {
        PlayerData p = PlayerOf(s);
        MailWrap mail = FindMail(p, mailUID);
        if (mail.awardTypes.Length == 0 && mail.awardItems.Length == 0) throw new InvalidOperationException("this mail holds no award");
        for (int i = 0; i < mail.awardTypes.Length; i++) AddAward(s, mail.awardTypes[i], mail.awardCounts[i]);
        for (int i = 0; i < mail.awardItems.Length; i++) AddItem(s, mail.awardItems[i], mail.awardItemCounts[i]);
        RemoveMails(p, new List<MailWrap> { mail });
        s.Client.MailRemove(new[] { mail.uid });
    }

    public void mailRemove(Session s, long mailUID)
    {
        PlayerData p = PlayerOf(s);
        MailWrap mail = FindMail(p, mailUID);
        RemoveMails(p, new List<MailWrap> { mail });
        s.Client.MailRemove(new[] { mail.uid });
    }

    public void mailClear(Session s)
    {
        PlayerData p = PlayerOf(s);
        List<MailWrap> empty = new List<MailWrap>(Array.FindAll(p.Full.mails, m => m.awardTypes.Length == 0 && m.awardItems.Length == 0));
        RemoveMails(p, empty);
        s.Client.MailRemove(empty.ConvertAll(m => m.uid).ToArray());
    }

    static MailWrap FindMail(PlayerData p, long uid)
    {
        MailWrap mail = Array.Find(p.Full.mails, m => m.uid == uid);
        if (mail == null) throw new InvalidOperationException("no such mail");
        return mail;
    }

    static void RemoveMails(PlayerData p, List<MailWrap> mails)
    {
        p.Full.mails = Array.FindAll(p.Full.mails, m => !mails.Contains(m));
    }

    // A mail from the game, as the client shows it (sysTime: the server's local time, DateTime.Parse reads it).
    MailWrap NewMail(PlayerData p, string title, string content, int[] awardTypes, int[] awardCounts)
    {
        return new MailWrap
        {
            uid = p.NewUid(),
            fromName = "Game Master",
            title = title,
            content = content,
            sysTime = LocalTime(Now).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            awardTypes = awardTypes,
            awardCounts = awardCounts,
            awardItems = new int[0],
            awardItemCounts = new int[0],
            isOpened = false,
        };
    }

    MailWrap WelcomeMail(PlayerData p)
    {
        return NewMail(p, "Welcome, Commander!", "Welcome to the test server. Here is a gift to start your adventure.",
            (int[])WelcomeAwardTypes.Clone(), (int[])WelcomeAwardCounts.Clone());
    }
}
