// Stands in for the game's server: its copy of each player, by account. The copy is the FullPlayerWrap the
// client receives at login (handlers change it and send the parts that changed), plus what only the server
// keeps. Kept in memory; with a data folder, each player is also written to <folder>/<account>.json after
// every request and read back at start, so that a restarted stand-in still knows its players.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

internal class PlayerData
{
    public FullPlayerWrap Full { get; set; }

    // When the player last signed (UTC ms): a new day clears `signed`, a new month clears `signedTimes`.
    public long LastSignTime { get; set; }

    // The last of this player's uids handed out (heroes, items, mails).
    public long LastUid { get; set; }

    // The gift codes this player has redeemed (getAcAward), and the name of its arena team (pvpCreateTeam).
    public List<string> UsedGiftCodes { get; set; } = new List<string>();

    public string ArenaName { get; set; }

    // The arena battles this player has won (ArenaWrap.win), and those of the reports it keeps (pvpReplay).
    public int ArenaWins { get; set; }

    public List<BattleReport> ArenaReports { get; set; } = new List<BattleReport>();

    // The push registration the client last reported (pvpNotice): "<bundle id>,<is iOS>,<registration id or empty>".
    public string NotifyId { get; set; }

    // What the shop, lotto, recharge and task handlers keep beyond the wraps (ShopHandlers.cs).
    public ShopLedger Ledger { get; set; } = new ShopLedger();

    [JsonIgnore]
    public AccountWrap Account { get { return Full.account; } }

    [JsonIgnore]
    public PlayerWrap Player { get { return Full.player; } }

    public long NewUid()
    {
        LastUid++;
        return Full.player.uid * 100000L + LastUid;
    }
}

internal class PlayerStore
{
    static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };

    readonly Dictionary<string, PlayerData> _players = new Dictionary<string, PlayerData>();
    readonly string _dir;
    long _lastPlayerUid;
    long _lastReportUid;

    // dir: where players are written; null keeps them in memory only.
    public PlayerStore(string dir)
    {
        _dir = dir;
        if (_dir == null) return;
        Directory.CreateDirectory(_dir);
        foreach (string file in Directory.GetFiles(_dir, "*.json"))
        {
            PlayerData p = JsonSerializer.Deserialize<PlayerData>(File.ReadAllText(file), s_json);
            _players[p.Account.name] = p;
            _lastPlayerUid = Math.Max(_lastPlayerUid, p.Player.uid);
            foreach (BattleReport r in p.ArenaReports) _lastReportUid = Math.Max(_lastReportUid, r.info.uid);
        }
    }

    public int Count { get { return _players.Count; } }

    public IEnumerable<PlayerData> All { get { return _players.Values; } }

    // By account name, or (isAttach) by the platform account attached to it.
    public PlayerData Find(string account, bool isAttach)
    {
        if (!isAttach)
        {
            PlayerData p;
            return _players.TryGetValue(account, out p) ? p : null;
        }
        foreach (PlayerData p in _players.Values)
        {
            if (p.Account.attachName == account) return p;
        }
        return null;
    }

    public long NewPlayerUid()
    {
        return ++_lastPlayerUid;
    }

    // Arena report uids go on from the last one a player keeps, so that a client never has one twice.
    public long NewReportUid()
    {
        return ++_lastReportUid;
    }

    public void Add(PlayerData p)
    {
        _players.Add(p.Account.name, p);
        Save(p);
    }

    public void Save(PlayerData p)
    {
        if (_dir == null) return;
        string file = Path.Combine(_dir, FileName(p.Account.name) + ".json");
        File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(p, s_json));
        File.Move(file + ".tmp", file, true);
    }

    // Letters, digits, '-' and '_' as they are; any other byte as %XX.
    static string FileName(string account)
    {
        var sb = new StringBuilder();
        foreach (byte b in Encoding.UTF8.GetBytes(account))
        {
            char c = (char)b;
            if (b < 128 && (char.IsLetterOrDigit(c) || c == '-' || c == '_')) sb.Append(c);
            else sb.Append('%').Append(b.ToString("X2"));
        }
        return sb.ToString();
    }
}
