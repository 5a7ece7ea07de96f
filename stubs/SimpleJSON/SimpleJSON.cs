// Stand-in for the SimpleJSON library: nodes built in code, written as JSON text, and a parser
// that reads that text back.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return null; }
        }

        public virtual JSONNode this[int index]
        {
            get { return null; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual string Value
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Text that is not a number, the empty string included, throws FormatException here and in
        /// AsLong and AsFloat, unlike SimpleJSON, whose TryParse gives 0.
        /// </summary>
        public int AsInt
        {
            get { return int.Parse(Value, CultureInfo.InvariantCulture); }
        }

        public long AsLong
        {
            get { return long.Parse(Value, CultureInfo.InvariantCulture); }
        }

        public float AsFloat
        {
            get { return float.Parse(Value, CultureInfo.InvariantCulture); }
        }

        protected static string Quote(string text)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in text)
            {
                if (c == '"' || c == '\\')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.Append('"').ToString();
        }
    }

    public class JSONClass : JSONNode
    {
        private List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public void Add(string key, JSONNode item)
        {
            // A repeated key is appended and the first one wins on lookup, unlike SimpleJSON,
            // which replaces the value stored under that key.
            items.Add(new KeyValuePair<string, JSONNode>(key, item));
        }

        public override JSONNode this[string key]
        {
            // A missing key gives null in this stub, unlike SimpleJSON, which returns a
            // placeholder node that creates the entry when assigned.
            get { return items.Where(kv => kv.Key == key).Select(kv => kv.Value).FirstOrDefault(); }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override string ToString()
        {
            return "{" + string.Join(",", items.Select(kv => Quote(kv.Key) + ":" + kv.Value)) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        private List<JSONNode> items = new List<JSONNode>();

        public void Add(JSONNode item)
        {
            items.Add(item);
        }

        public override JSONNode this[int index]
        {
            // An index out of range throws here, where SimpleJSON returns a placeholder node.
            get { return items[index]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override string ToString()
        {
            return "[" + string.Join(",", items) + "]";
        }
    }

    /// <summary>
    /// A string, or a number written without quotes.
    /// </summary>
    public class JSONData : JSONNode
    {
        private string data;
        private bool isString;

        public JSONData(string value)
        {
            data = value;
            isString = true;
        }

        public JSONData(int value) : this(value.ToString(CultureInfo.InvariantCulture), false)
        {
        }

        public JSONData(long value) : this(value.ToString(CultureInfo.InvariantCulture), false)
        {
        }

        public JSONData(float value) : this(value.ToString(CultureInfo.InvariantCulture), false)
        {
        }

        private JSONData(string value, bool isString)
        {
            data = value;
            this.isString = isString;
        }

        public override string Value
        {
            get { return data; }
        }

        public override string ToString()
        {
            return isString ? Quote(data) : data;
        }

        internal static JSONData Literal(string text)
        {
            return new JSONData(text, false);
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            int at = 0;
            return Read(text, ref at);
        }

        /// <summary>
        /// The syntax is not checked, so malformed text can throw IndexOutOfRangeException or build
        /// wrong nodes, unlike SimpleJSON, which throws its own parse errors.
        /// </summary>
        private static JSONNode Read(string text, ref int at)
        {
            SkipSpace(text, ref at);
            char c = text[at];
            if (c == '{')
            {
                var node = new JSONClass();
                at++;
                while (Next(text, ref at, '}'))
                {
                    string key = ReadString(text, ref at);
                    SkipSpace(text, ref at);
                    at++; // ':'
                    node.Add(key, Read(text, ref at));
                }
                return node;
            }
            if (c == '[')
            {
                var node = new JSONArray();
                at++;
                while (Next(text, ref at, ']'))
                {
                    node.Add(Read(text, ref at));
                }
                return node;
            }
            if (c == '"')
            {
                return new JSONData(ReadString(text, ref at));
            }
            int start = at;
            while (at < text.Length && ",}] \t\r\n".IndexOf(text[at]) < 0)
            {
                at++;
            }
            return JSONData.Literal(text.Substring(start, at - start));
        }

        /// <summary>
        /// Steps over a comma; false at the closing bracket, which it steps over too.
        /// </summary>
        private static bool Next(string text, ref int at, char close)
        {
            SkipSpace(text, ref at);
            if (text[at] == ',')
            {
                at++;
                SkipSpace(text, ref at);
            }
            if (text[at] == close)
            {
                at++;
                return false;
            }
            return true;
        }

        private static string ReadString(string text, ref int at)
        {
            var sb = new StringBuilder();
            for (at++; text[at] != '"'; at++)
            {
                if (text[at] != '\\')
                {
                    sb.Append(text[at]);
                    continue;
                }
                char escaped = text[++at];
                if (escaped == 'u')
                {
                    sb.Append((char)int.Parse(text.Substring(at + 1, 4), NumberStyles.HexNumber));
                    at += 4;
                }
                else
                {
                    sb.Append(escaped == 'n' ? '\n' : escaped == 't' ? '\t' : escaped == 'r' ? '\r' : escaped);
                }
            }
            at++;
            return sb.ToString();
        }

        private static void SkipSpace(string text, ref int at)
        {
            while (at < text.Length && char.IsWhiteSpace(text[at]))
            {
                at++;
            }
        }
    }
}
