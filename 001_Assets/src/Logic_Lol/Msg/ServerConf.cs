/*
 * Parses the server list text into ServerInfo entries kept in one static list that Load rebuilds
 * and every caller shares; HasServerInfo checks whether a remembered server is still listed.
 */
using System;
using System.Collections.Generic;
using System.IO;

// 服务器列表 (servers.txt): 一行一个服务器 "ServerID,Name,Addr,Port,Status", #开头为注释
class ServerConf
{
    public class ServerInfo
    {
        public int ServerID { get; private set; }
        public string Name { get; private set; }
        public string Addr { get; private set; }
        public int Port { get; private set; }
        // 0:NEW 1:CROWD 2:FULL
        public int Status { get; private set; }

        /// <summary>
        /// Fewer than five fields throws IndexOutOfRangeException, and a non-numeric ID, port or
        /// status throws FormatException, both caught by Load; extra fields are ignored, and Name
        /// and Addr cannot hold commas.
        /// </summary>
        public ServerInfo(string line)
        {
            string[] parts = line.Split(',');
            ServerID = int.Parse(parts[0].Trim());
            Name = parts[1].Trim();
            Addr = parts[2].Trim();
            Port = int.Parse(parts[3].Trim());
            Status = int.Parse(parts[4].Trim());
        }

        /// <summary>
        /// Writes the same five fields without spaces, so the result parses back through the
        /// constructor.
        /// </summary>
        public override string ToString()
        {
            return ServerID + "," + Name + "," + Addr + "," + Port + "," + Status;
        }
    }

    private static List<ServerInfo> s_serverList = new List<ServerInfo>();

    public static List<ServerInfo> ServerList
    {
        get { return s_serverList; }
    }

    /// <summary>
    /// Clears first, so null or empty text leaves an empty list; duplicate lines become separate
    /// entries.
    /// </summary>
    public static void Load(string text)
    {
        s_serverList.Clear();
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        StringReader reader = new StringReader(text);
        string line = null;
        while ((line = reader.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == string.Empty || line.StartsWith("#"))
            {
                continue;
            }

            // A bad line is logged and skipped while the rest still loads.
            try
            {
                s_serverList.Add(new ServerInfo(line));
            }
            catch (Exception)
            {
                Logger.LogError("invalid server line: " + line);
            }
        }
    }

    public static bool HasServerInfo(ServerInfo info)
    {
        if (info == null)
        {
            return false;
        }

        foreach (ServerInfo one in s_serverList)
        {
            // Name and Status are not compared, so an entry whose name or status changed between
            // loads still counts as present.
            if (one.ServerID == info.ServerID && one.Addr == info.Addr && one.Port == info.Port)
            {
                return true;
            }
        }
        return false;
    }
}
