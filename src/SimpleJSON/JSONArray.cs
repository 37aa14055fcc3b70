/*
 * Represents a JSON array as an ordered list of child nodes that tolerates bad indexes instead of
 * throwing: reads outside the list return a JSONLazyCreator tied to this array, writes outside it
 * append, and string keys are ignored. The node can print itself as compact or indented text and
 * write itself in the binary form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable
    {
        /// <summary>
        /// Children in document order; indexes, Count, enumeration and output all follow this list.
        /// </summary>
        private List<JSONNode> m_List = new List<JSONNode>();

		public JSONArray()
        {
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // An index outside 0 to Count minus one gives a placeholder linked to this array
                // instead of throwing.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                // Any out-of-range index, negative included, appends: setting index 10 on a
                // two-element array stores the value at index 2.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        /// <summary>
        /// Arrays have no keys: reading by key gives a placeholder and writing by key appends,
        /// ignoring the key.
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get
            {
                return new JSONLazyCreator(this);
            }
            set
            {
                m_List.Add(value);
            }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }
        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }
        /// <summary>
        /// Returns the given node whether or not it was in the list.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            m_List.Remove(aNode);
            return aNode;
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }

		public IEnumerator GetEnumerator()
		{
			foreach (JSONNode N in m_List)
				yield return N;
		}

		/// <summary>
		/// The separator test relies on the opening bracket text being two characters long: once an
		/// element is written the length exceeds 2, so every later element gets a comma first.
		/// </summary>
		public override string ToString()
        {
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                if (result.Length > 2)
                    result += ", ";
                result += N.ToString();
            }
            result += " ]";
            return result;
        }
        /// <summary>
        /// Puts each element on its own line, indented three spaces deeper than aPrefix, with the
        /// closing bracket on its own line at aPrefix.
        /// </summary>
        public override string ToString(string aPrefix)
        {
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                if (result.Length > 3)
                    result += ", ";
                result += "\n" + aPrefix + "   ";
                result += N.ToString(aPrefix + "   ");
            }
            result += "\n" + aPrefix + "]";
            return result;
        }
        /// <summary>
        /// Writes the Array tag byte, then the element count as a four-byte int, then each child in
        /// order, so a reader can rebuild the list from the count.
        /// </summary>
        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++)
            {
                m_List[i].Serialize(aWriter);
            }
        }
	}
}
