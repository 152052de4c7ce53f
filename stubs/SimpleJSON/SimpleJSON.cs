// Stand-in for the SimpleJSON library: a small JSON tree written from the calls the scripts make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal string value;            // text of a string, number or true/false; null for null, missing keys and containers
        internal bool quoted;             // a string (written with quotes)
        internal List<string> keys;       // an object's keys (null for arrays and values)
        internal List<JSONNode> items;    // an object's or array's values

        static readonly JSONNode Missing = new JSONNode();

        public static JSONNode Parse(string text) => JSON.Parse(text);

        public int Count => items == null ? 0 : items.Count;

        public JSONNode this[string key]
        {
            get
            {
                int i = keys == null ? -1 : keys.IndexOf(key);
                return i < 0 ? Missing : items[i];
            }
        }

        public JSONNode this[int index] => index >= 0 && index < Count ? items[index] : Missing;

        public void Add(JSONNode node)
        {
            if (ReferenceEquals(this, Missing)) return;
            items ??= new List<JSONNode>();
            keys?.Add(null);
            items.Add(node);
        }

        public static implicit operator string(JSONNode n) => (object)n == null ? null : n.value;

        static bool IsNull(JSONNode n) => (object)n == null || (n.value == null && n.items == null);
        public static bool operator ==(JSONNode a, JSONNode b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(JSONNode a, JSONNode b) => !(a == b);
        public override bool Equals(object o) => o is JSONNode n && this == n;
        public override int GetHashCode() => base.GetHashCode();

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        void Write(StringBuilder sb)
        {
            if (items != null)
            {
                sb.Append(keys != null ? '{' : '[');
                for (int i = 0; i < items.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    if (keys != null) { Quote(sb, keys[i] ?? i.ToString()); sb.Append(':'); }
                    if ((object)items[i] == null) sb.Append("null"); else items[i].Write(sb);
                }
                sb.Append(keys != null ? '}' : ']');
            }
            else if (value == null) sb.Append("null");
            else if (quoted) Quote(sb, value);
            else sb.Append(value);
        }

        static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONArray : JSONNode
    {
        public JSONArray() { items = new List<JSONNode>(); }
    }

    public static class JSON
    {
        /// Parses JSON text; an empty or blank text gives an empty node (Count 0). Malformed text throws FormatException.
        public static JSONNode Parse(string text)
        {
            int p = 0;
            Skip(text, ref p);
            if (p >= text.Length) return new JSONArray();
            JSONNode n = Value(text, ref p);
            Skip(text, ref p);
            if (p < text.Length) throw Bad(p);
            return n;
        }

        static Exception Bad(int p) => new FormatException("Bad JSON at " + p);

        static void Skip(string s, ref int p)
        {
            while (p < s.Length && char.IsWhiteSpace(s[p])) p++;
        }

        static JSONNode Value(string s, ref int p)
        {
            Skip(s, ref p);
            if (p >= s.Length) throw Bad(p);
            char c = s[p];
            if (c == '{' || c == '[')
            {
                bool obj = c == '{';
                var n = obj ? new JSONNode { items = new List<JSONNode>(), keys = new List<string>() } : new JSONArray();
                p++;
                Skip(s, ref p);
                if (p < s.Length && s[p] == (obj ? '}' : ']')) { p++; return n; }
                while (true)
                {
                    Skip(s, ref p);
                    if (obj)
                    {
                        if (p >= s.Length || s[p] != '"') throw Bad(p);
                        n.keys.Add(Str(s, ref p));
                        Skip(s, ref p);
                        if (p >= s.Length || s[p++] != ':') throw Bad(p);
                    }
                    n.items.Add(Value(s, ref p));
                    Skip(s, ref p);
                    if (p >= s.Length) throw Bad(p);
                    char d = s[p++];
                    if (d == (obj ? '}' : ']')) return n;
                    if (d != ',') throw Bad(p);
                }
            }
            if (c == '"') return new JSONNode { value = Str(s, ref p), quoted = true };
            int start = p;
            while (p < s.Length && "+-.eE0123456789truefalsn".IndexOf(s[p]) >= 0) p++;
            string w = s.Substring(start, p - start);
            if (w == "null") return new JSONNode();
            if (w == "true" || w == "false") return new JSONNode { value = w };
            if (w.Length == 0 || !double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) throw Bad(start);
            return new JSONNode { value = w };
        }

        static string Str(string s, ref int p)
        {
            var sb = new StringBuilder();
            p++;
            while (true)
            {
                if (p >= s.Length) throw Bad(p);
                char c = s[p++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (p >= s.Length) throw Bad(p);
                char e = s[p++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (p + 4 > s.Length) throw Bad(p);
                        sb.Append((char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber));
                        p += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }
    }
}
