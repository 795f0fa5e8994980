// Stand-in for SimpleJSON: a small JSON tree (JSONNode, JSONClass, JSONArray, JSONData) with a parser
// and a serializer. As in SimpleJSON, values are kept as text, reading a missing key gives a
// placeholder that equals null and adds itself to its parent when a value is set on it.
// Written for this project from the game's calls; not SimpleJSON's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }

    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }

        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        /// <summary>
        /// This stub parses and writes numbers with the invariant culture. SimpleJSON's AsInt,
        /// AsFloat and AsDouble use the current culture, so under a locale with a decimal comma,
        /// "1.5" may be read as another number there.
        /// </summary>
        public virtual int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
            set { Value = value ? "true" : "false"; }
        }


        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        // A placeholder for a missing key equals null, as in SimpleJSON.
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator) return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        /// <summary>
        /// Equals is plain reference equality here, so a missing-key placeholder's Equals(null)
        /// gives false. SimpleJSON's placeholder gives true from Equals(null), matching what ==
        /// gives in both.
        /// </summary>
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return "JSONNode"; }

        internal static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length + 2);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null) throw new ArgumentNullException("aJSON");
            int pos = 0;
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            if (pos != aJSON.Length) throw new FormatException("JSON Parse: unexpected '" + aJSON[pos] + "' at " + pos);
            return node;
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw new FormatException("JSON Parse: unexpected end");
            char c = s[pos];
            if (c == '{')
            {
                var obj = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"') throw new FormatException("JSON Parse: expected a key at " + pos);
                    string key = ParseString(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != ':') throw new FormatException("JSON Parse: expected ':' at " + pos);
                    pos++;
                    obj.Add(key, ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                    throw new FormatException("JSON Parse: expected ',' or '}' at " + pos);
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                    throw new FormatException("JSON Parse: expected ',' or ']' at " + pos);
                }
            }
            if (c == '"') return new JSONData(ParseString(s, ref pos));
            // A bare token: number, true, false or null, kept as text.
            int start = pos;
            while (pos < s.Length && ",:]}".IndexOf(s[pos]) < 0 && !char.IsWhiteSpace(s[pos])) pos++;
            if (pos == start) throw new FormatException("JSON Parse: unexpected '" + c + "' at " + pos);
            return new JSONData(s.Substring(start, pos - start)) { m_Bare = true };
        }

        static string ParseString(string s, ref int pos)
        {
            var sb = new StringBuilder();
            pos++;
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length) throw new FormatException("JSON Parse: bad \\u escape at " + pos);
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw new FormatException("JSON Parse: unterminated string");
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : new JSONLazyCreator(this); }
            set
            {
                if (aIndex >= 0 && aIndex < m_List.Count) m_List[aIndex] = value;
                else m_List.Add(value);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { m_List.Add(value); }
        }

        public override int Count { get { return m_List.Count; } }
        public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }
        public override IEnumerable<JSONNode> Childs { get { return m_List; } }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(m_List[i] == null ? "null" : m_List[i].ToString());
            }
            return sb.Append(']').ToString();
        }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return m_Dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this, aKey);
            }
            set { m_Dict[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count) return null;
                int i = 0;
                foreach (JSONNode node in m_Dict.Values) if (i++ == aIndex) return node;
                return null;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count) return;
                int i = 0;
                foreach (string key in new List<string>(m_Dict.Keys)) if (i++ == aIndex) { m_Dict[key] = value; return; }
            }
        }

        public override int Count { get { return m_Dict.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey)) aKey = Guid.NewGuid().ToString();
            m_Dict[aKey] = aItem;
        }

        public JSONNode Remove(string aKey)
        {
            JSONNode node;
            if (!m_Dict.TryGetValue(aKey, out node)) return null;
            m_Dict.Remove(aKey);
            return node;
        }

        public override IEnumerable<JSONNode> Childs { get { return m_Dict.Values; } }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            foreach (KeyValuePair<string, JSONNode> pair in m_Dict)
            {
                if (sb.Length > 1) sb.Append(',');
                sb.Append('"').Append(Escape(pair.Key)).Append("\":").Append(pair.Value == null ? "null" : pair.Value.ToString());
            }
            return sb.Append('}').ToString();
        }
    }

    // A value, kept as text. Bare parsed tokens (numbers, true, false, null) are written back bare.
    public class JSONData : JSONNode
    {
        string m_Data;
        internal bool m_Bare;

        public JSONData(string aData) { m_Data = aData ?? ""; }
        public JSONData(int aData) { AsInt = aData; }
        public JSONData(float aData) { AsFloat = aData; }
        public JSONData(double aData) { AsDouble = aData; }
        public JSONData(bool aData) { AsBool = aData; }

        public override string Value
        {
            get { return m_Data; }
            set { m_Data = value ?? ""; m_Bare = false; }
        }

        /// <summary>
        /// Bare tokens are written back unquoted in this stub. SimpleJSON's JSONData always writes
        /// its text in quotes, so a parsed 5 is serialized as "5" there.
        /// </summary>
        public override string ToString() { return m_Bare ? m_Data : "\"" + Escape(m_Data) + "\""; }
    }

    // What reading a missing key or index gives: equals null, and setting a value on it adds the value
    // to the parent under that key.
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode m_Node;
        readonly string m_Key;

        public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; m_Key = null; }
        public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

        void Set(JSONNode aVal)
        {
            if (m_Node == null) return;
            if (m_Key == null) m_Node.Add(aVal);
            else m_Node.Add(m_Key, aVal);
            m_Node = null;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { var tmp = new JSONArray(); tmp.Add(value); Set(tmp); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { var tmp = new JSONClass(); tmp.Add(aKey, value); Set(tmp); }
        }

        public override void Add(JSONNode aItem) { var tmp = new JSONArray(); tmp.Add(aItem); Set(tmp); }
        public override void Add(string aKey, JSONNode aItem) { var tmp = new JSONClass(); tmp.Add(aKey, aItem); Set(tmp); }

        /// <summary>
        /// Reading AsInt, AsFloat, AsDouble or AsBool on a placeholder goes to the base getters on
        /// this empty text, giving 0 or false and leaving the parent unchanged. SimpleJSON's
        /// placeholder also adds its key to the parent with that default value when read.
        /// </summary>
        public override string Value
        {
            get { return ""; }
            set { Set(new JSONData(value)); }
        }

        public override string ToString() { return ""; }
    }
}
