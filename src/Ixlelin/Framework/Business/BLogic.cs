using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
    /// <summary>Business logic on the context of one request: its transaction, live session and user.</summary>
    public class BLogic
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
    }
}
