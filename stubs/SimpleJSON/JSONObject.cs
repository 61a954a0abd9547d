// Stand-in for SimpleJSON's JSONObject (SimpleJSON): keyed nodes in insertion order.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> mItems = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { return mItems.TryGetValue(key, out JSONNode node) ? node : JSONMissing.Instance; }
            set { mItems[key] = OrNull(value); }
        }

        public override JSONNode this[int index] => index >= 0 && index < mItems.Count ? mItems.GetAt(index).Value : JSONMissing.Instance;
        public override int Count => mItems.Count;
        public override bool HasKey(string key) => mItems.ContainsKey(key);
        public override void Add(string key, JSONNode item) => this[key] = item;
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => mItems.GetEnumerator();

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (var item in mItems)
            {
                if (!first)
                    sb.Append(',');
                first = false;
                JSONString.Quote(sb, item.Key);
                sb.Append(':');
                item.Value.Write(sb);
            }
            sb.Append('}');
        }
    }
}
