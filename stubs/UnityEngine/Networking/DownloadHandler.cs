// Stand-in for Unity's DownloadHandler, DownloadHandlerBuffer and DownloadHandlerFile (UnityEngine.Networking).
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler
    {
        byte[] mData;

        public string text => mData == null ? "" : Encoding.UTF8.GetString(mData);

        // Runs on the request's background task; returns the bytes that `text` shows once the request is done.
        internal abstract byte[] Receive(Stream body);

        internal void Publish(byte[] data)
        {
            mData = data;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
        internal override byte[] Receive(Stream body)
        {
            var buffer = new MemoryStream();
            body.CopyTo(buffer);
            return buffer.ToArray();
        }
    }

    // Like Unity, writes whatever body the server sends, error pages included.
    public class DownloadHandlerFile : DownloadHandler
    {
        readonly string mPath;

        public DownloadHandlerFile(string path)
        {
            mPath = Path.GetFullPath(path);
        }

        internal override byte[] Receive(Stream body)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(mPath));
            using (var file = File.Create(mPath))
            {
                body.CopyTo(file);
            }
            return null;
        }
    }
}
