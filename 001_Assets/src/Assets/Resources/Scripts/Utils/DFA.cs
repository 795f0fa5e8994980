/*
 * Builds a character trie from the word list and uses it to mask words in text. Load starts one
 * asynchronous request, and OnWordsLoaded feeds each trimmed line to AddWord, which stores it
 * lowercased. FilterWords calls Load itself, then scans the text, asking Match for the longest
 * word at each position.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityFramework.Resource;

/// <summary>
/// 敏感词过滤(DFA): 词库为 text/filterwords.txt(每行一个词), 由聊天界面初始化时加载(Load), 最迟在第一次过滤时.
/// 匹配不区分英文大小写, 命中的字符替换为'*'.
/// </summary>
public class DFA
{
    private const string WORDS_FILE = "filterwords.txt";

    private class Node
    {
        public bool isEnd = false;
        public Dictionary<char, Node> next = new Dictionary<char, Node>();
    }

    private static Node s_root = new Node();
    /// <summary>
    /// Set before the request is sent, so a failed load is only logged and later calls never
    /// request the file again.
    /// </summary>
    private static bool s_loadStarted = false;

    /// <summary>
    /// 过滤敏感词, 返回替换后的字符串; found: 是否含有敏感词
    /// </summary>
    public static string FilterWords(string text, out bool found)
    {
        Load();

        found = false;
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        StringBuilder sb = new StringBuilder(text);
        int i = 0;
        while (i < text.Length)
        {
            // Matching is greedy and non-overlapping: after a hit the scan jumps past it. With the
            // word ab, the text xABy becomes x**y and found is true.
            int len = Match(text, i);
            if (len > 0)
            {
                found = true;
                for (int j = i; j < i + len; j++)
                {
                    sb[j] = '*';
                }
                i += len;
            }
            else
            {
                i++;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// 加入敏感词
    /// </summary>
    private static void AddWord(string word)
    {
        if (string.IsNullOrEmpty(word))
        {
            return;
        }

        Node node = s_root;
        foreach (char c in word)
        {
            char key = char.ToLowerInvariant(c);
            Node child;
            if (!node.next.TryGetValue(key, out child))
            {
                child = new Node();
                node.next.Add(key, child);
            }
            node = child;
        }
        // Marks the word end; adding the same word twice only sets the flag again.
        node.isEnd = true;
    }

    /// <summary>
    /// 从start开始最长的敏感词长度, 没有时返回0
    /// </summary>
    private static int Match(string text, int start)
    {
        // Keeps the length of the deepest word end seen. With the words ab and abcd, the text abcx
        // matches ab at b, walks on through c, stops at x and returns 2.
        int matched = 0;
        Node node = s_root;
        for (int i = start; i < text.Length; i++)
        {
            // On a miss TryGetValue sets node to null, but the loop breaks before node is used
            // again.
            if (!node.next.TryGetValue(char.ToLowerInvariant(text[i]), out node))
            {
                break;
            }
            if (node.isEnd)
            {
                matched = i - start + 1;
            }
        }
        return matched;
    }

    /// <summary>
    /// 开始加载词库(异步), 加载完成前的过滤不会命中
    /// </summary>
    public static void Load()
    {
        if (s_loadStarted)
        {
            return;
        }
        s_loadStarted = true;

        UFResource.ReqText(ResPathManager.GetResPath(ResPathManager.TextPath, WORDS_FILE), OnWordsLoaded, () =>
        {
            Logger.LogError("DFA: load " + WORDS_FILE + " failed");
        });
    }

    private static void OnWordsLoaded(string text)
    {
        StringReader reader = new StringReader(text);
        string line = null;
        while ((line = reader.ReadLine()) != null)
        {
            AddWord(line.Trim());
        }
    }
}
