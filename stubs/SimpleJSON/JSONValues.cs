// Stand-in for SimpleJSON's value nodes (SimpleJSON): JSONString, JSONNumber, JSONBool, JSONNull.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        string mValue;

        public JSONString(string value)
        {
            mValue = value;
        }

        public override string Value { get { return mValue; } set { mValue = value; } }
        internal override void Write(StringBuilder sb) => Quote(sb, mValue);

        internal static void Quote(StringBuilder sb, string s)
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
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONNumber : JSONNode
    {
        double mValue;

        public JSONNumber(double value)
        {
            mValue = value;
        }

        public override string Value
        {
            get { return mValue.ToString(CultureInfo.InvariantCulture); }
            set
            {
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                    mValue = d;
            }
        }

        public override double AsDouble => mValue;
        public override bool AsBool => mValue != 0;
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        bool mValue;

        public JSONBool(bool value)
        {
            mValue = value;
        }

        public override string Value
        {
            get { return mValue ? "true" : "false"; }
            set
            {
                if (bool.TryParse(value, out bool b))
                    mValue = b;
            }
        }

        public override bool AsBool => mValue;
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONNull : JSONNode
    {
        public override string Value => "null";
        public override bool AsBool => false;
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }
}
