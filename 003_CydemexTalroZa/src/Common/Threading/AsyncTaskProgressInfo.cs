/*
 * Serializable value pairing a progress text with a completion flag, both set by its constructor.
 */
namespace Cydemex.TalroZa.Common.Threading
{
    [System.Serializable()]
    public struct AsyncTaskProgressInfo
    {

        public bool IsCompleted;

        public string Text;

        public AsyncTaskProgressInfo(string text, bool isCompleted)
        {
            this.IsCompleted = isCompleted;
            this.Text = text;
        }
    }
}
