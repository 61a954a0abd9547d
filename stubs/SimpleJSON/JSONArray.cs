// Stand-in for SimpleJSON's JSONArray (SimpleJSON): a list of nodes.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> mItems = new List<JSONNode>();

        public override JSONNode this[int index] => index >= 0 && index < mItems.Count ? mItems[index] : JSONMissing.Instance;
        public override int Count => mItems.Count;
        public override void Add(string key, JSONNode item) => mItems.Add(OrNull(item));

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (JSONNode item in mItems)
                yield return new KeyValuePair<string, JSONNode>("", item);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < mItems.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                mItems[i].Write(sb);
            }
            sb.Append(']');
        }
    }
}
