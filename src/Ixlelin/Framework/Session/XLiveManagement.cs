using Dot.StreamObject;

namespace Ixlelin.Framework.Session
{
    /// <summary>The live sessions of ZZLIVE: who is signed in under a live block, and in which language.</summary>
    public class XLiveManagement
    {
        private static XLiveManagement _Instance = new XLiveManagement();

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public string DbName { get; set; } = "";

        /// <summary>The ZZLIVE row of the live block, empty when unknown.</summary>
        public VContexts this[string cLIVE_BLOCK]
        {
            get { return VContexts.First(new StreamContext(DbName), "SELECT * FROM ZZLIVE WHERE LIVE_BLOCK = @p0", cLIVE_BLOCK); }
        }
    }
}
