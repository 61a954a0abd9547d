// Stand-in for Unity's UploadHandler and UploadHandlerRaw (UnityEngine.Networking): the request body.
namespace UnityEngine.Networking
{
    public abstract class UploadHandler
    {
        internal byte[] data;

        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
