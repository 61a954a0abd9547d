// Stand-in for Unity's WWWForm (UnityEngine): text fields, posted as application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's WWWForm, it takes no binary data, so it never posts multipart.
    /// </summary>
    public class WWWForm
    {
        readonly StringBuilder mFields = new StringBuilder();

        public byte[] data => Encoding.UTF8.GetBytes(mFields.ToString());

        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public void AddField(string fieldName, string value)
        {
            if (mFields.Length > 0)
            {
                mFields.Append('&');
            }
            mFields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
        }
    }
}
