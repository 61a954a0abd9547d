// Stand-in for SimpleJSON's JSONNode (SimpleJSON): base of the JSON tree, conversions and null semantics.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        /// <summary>
        /// Reading a key or an index on a node that is not a container gives JSONMissing here,
        /// which equals null and has Value ""; SimpleJSON's base indexers return a real null, so a
        /// chained .Value throws there.
        /// </summary>
        public virtual JSONNode this[string key] { get { return JSONMissing.Instance; } set { } }
        public virtual JSONNode this[int index] => JSONMissing.Instance;
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count => 0;
        public virtual double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        public float AsFloat => (float)AsDouble;
        public int AsInt => (int)AsDouble;
        // "true"/"false" in any case parse; any other non-empty text is true.
        public virtual bool AsBool => bool.TryParse(Value, out bool b) ? b : Value != "";
        public JSONObject AsObject => this as JSONObject;
        public JSONArray AsArray => this as JSONArray;
        public bool IsObject => this is JSONObject;
        public bool IsArray => this is JSONArray;
        public bool IsString => this is JSONString;
        public bool IsNumber => this is JSONNumber;
        public bool IsBool => this is JSONBool;
        public bool IsNull => this is JSONNull;
        public virtual bool HasKey(string key) => false;
        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) => Add(null, item);

        // Array items come with the key "".
        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            yield break;
        }

        public IEnumerable<string> Keys
        {
            get
            {
                foreach (var item in this)
                    yield return item.Key;
            }
        }

        public IEnumerable<JSONNode> Values
        {
            get
            {
                foreach (var item in this)
                    yield return item.Value;
            }
        }

        public IEnumerable<JSONNode> Children => Values;

        internal virtual void Write(StringBuilder sb)
        {
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => base.GetHashCode();

        static bool IsNullLike(object o) => o is null || o is JSONNull || o is JSONMissing;
        /// <summary>
        /// Two nodes that are not the same object and not both null-like are never equal here;
        /// SimpleJSON's operator falls back to Equals, which JSONString overrides to compare texts.
        /// </summary>
        public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b) || (IsNullLike(a) && IsNullLike(b));
        public static bool operator !=(JSONNode a, object b) => !(a == b);

        public static implicit operator JSONNode(string s) => s == null ? new JSONNull() : new JSONString(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        public static implicit operator JSONNode(int n) => new JSONNumber(n);
        public static implicit operator int(JSONNode d) => d == null ? 0 : d.AsInt;
        public static implicit operator JSONNode(float n) => new JSONNumber(n);
        public static implicit operator float(JSONNode d) => d == null ? 0 : d.AsFloat;
        public static implicit operator JSONNode(double n) => new JSONNumber(n);
        public static implicit operator double(JSONNode d) => d == null ? 0 : d.AsDouble;
        public static implicit operator JSONNode(bool b) => new JSONBool(b);
        public static implicit operator bool(JSONNode d) => d == null ? false : d.AsBool;

        // What a container stores for a C# null, a missing node or a JSONNull.
        internal static JSONNode OrNull(JSONNode n) => n == null ? new JSONNull() : n;
    }

    // What reading a missing key or index gives: equals null, Value "", Count 0; writes to it go nowhere.
    internal sealed class JSONMissing : JSONNode
    {
        public static readonly JSONMissing Instance = new JSONMissing();
    }
}
