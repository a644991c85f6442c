// Stand-in for the connection to the game's server: it is never ready.
namespace MelriLor.Core.Networking
{
    public class ServerConnection
    {
        private string m_languageAcceptHeader;

        public bool IsReady
        {
            get { return false; }
        }

        public void SetLanguageAcceptHeader(string header)
        {
            m_languageAcceptHeader = header;
        }
    }
}
