// Stands in for the rest of the SimpleJSON library beside src/SimpleJSON/JSONArray.cs: the node base,
// objects, values, the lazy creator and JSON.Parse. Every value keeps its text, as the library does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public enum JSONBinaryTag { Array = 1, Class = 2, Value = 3 }

    public abstract class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
        public virtual string ToString(string aPrefix) { return ToString(); }
        public virtual void Serialize(BinaryWriter aWriter) { }

        internal static string Escape(string aText)
        {
            var result = new StringBuilder();
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }
    }

    /// <summary>
    /// Stands for an element that is not there: its Value is empty.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        /// <summary>
        /// aNode and the key are not kept, so assigning through a missing element stores nothing;
        /// SimpleJSON's lazy creator then adds it to the parent and compares equal to null, which
        /// this one does not.
        /// </summary>
        public JSONLazyCreator(JSONNode aNode)
        {
        }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// A string, number, true, false or null, kept as its text.
    /// </summary>
    public class JSONData : JSONNode
    {
        private string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }

        public override string Value
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public override string ToString()
        {
            return "\"" + Escape(m_Data) + "\"";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            // Always the Value tag and the text; SimpleJSON writes texts that read back unchanged
            // as an int, float, double or bool under their own tags.
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    }

    /// <summary>
    /// An object: nodes by key, in the order they were added. A missing key reads as a lazy creator.
    /// </summary>
    public class JSONClass : JSONNode
    {
        /// <summary>
        /// Count, Remove and Childs are not overridden, so an object reports no children here,
        /// unlike SimpleJSON's JSONClass.
        /// </summary>
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        /// <summary>
        /// Only the getter is overridden: obj[key] = node falls to the base setter and stores
        /// nothing, while SimpleJSON adds or replaces the entry.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return m_Dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this);
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            // A null key throws ArgumentNullException and an empty one is stored as is; SimpleJSON
            // gives an item with a null or empty key a new Guid as its key.
            m_Dict[aKey] = aItem;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                parts.Add("\"" + Escape(N.Key) + "\":" + N.Value.ToString());
            return "{" + string.Join(", ", parts) + "}";
        }

        /// <summary>
        /// Layout: the Class tag byte, the entry count as a 4-byte int, then each key and node.
        /// </summary>
        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Dict.Count);
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                aWriter.Write(N.Key);
                N.Value.Serialize(aWriter);
            }
        }
    }

    public static class JSON
    {
        /// <summary>
        /// Parses one value; a malformed text throws FormatException.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            int i = 0;
            return ParseValue(aJSON, ref i);
        }

        private static JSONNode ParseValue(string s, ref int i)
        {
            char c = Next(s, ref i);
            if (c == '{')
            {
                var node = new JSONClass();
                i++;
                if (Next(s, ref i) == '}')
                {
                    i++;
                    return node;
                }
                do
                {
                    string key = ParseString(s, ref i);
                    Expect(s, ref i, ':');
                    node.Add(key, ParseValue(s, ref i));
                } while (Separator(s, ref i, '}'));
                return node;
            }
            if (c == '[')
            {
                var node = new JSONArray();
                i++;
                if (Next(s, ref i) == ']')
                {
                    i++;
                    return node;
                }
                do
                {
                    node.Add(null, ParseValue(s, ref i));
                } while (Separator(s, ref i, ']'));
                return node;
            }
            if (c == '"')
                return new JSONData(ParseString(s, ref i));
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
                i++;
            string token = s.Substring(start, i - start);
            double number;
            if (token != "true" && token != "false" && token != "null" &&
                !double.TryParse(token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                throw new FormatException("JSON Parse: unexpected '" + token + "' at " + start);
            return new JSONData(token);
        }

        // Skips white space and returns the next character.
        private static char Next(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
            if (i >= s.Length)
                throw new FormatException("JSON Parse: unexpected end");
            return s[i];
        }

        private static void Expect(string s, ref int i, char c)
        {
            if (Next(s, ref i) != c)
                throw new FormatException("JSON Parse: expected '" + c + "' at " + i);
            i++;
        }

        // After an element: true for a comma (another element follows), false for the closing bracket.
        private static bool Separator(string s, ref int i, char close)
        {
            if (Next(s, ref i) == ',')
            {
                i++;
                return true;
            }
            Expect(s, ref i, close);
            return false;
        }

        private static string ParseString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            var result = new StringBuilder();
            while (true)
            {
                if (i >= s.Length)
                    throw new FormatException("JSON Parse: unterminated string");
                char c = s[i++];
                if (c == '"')
                    return result.ToString();
                if (c != '\\')
                {
                    result.Append(c);
                    continue;
                }
                char e = s[i++];
                switch (e)
                {
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    case 't': result.Append('\t'); break;
                    case 'u':
                        result.Append((char)Convert.ToInt32(s.Substring(i, 4), 16));
                        i += 4;
                        break;
                    default: result.Append(e); break;
                }
            }
        }
    }
}
