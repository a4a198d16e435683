// Engine stand-in (not Unity): the download handler base that ClientAPI's handler extends.
namespace UnityEngine.Networking
{
    public class DownloadHandlerScript
    {
        protected virtual void CompleteContent() { }
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
        protected virtual string GetText() { return null; }
    }
}
