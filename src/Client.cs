using System.Resources;
using System.Windows.Forms;

namespace PELDEBEX.Client.Global
{
    /// <summary>
    /// Holds the signed-in user and the main form.
    /// </summary>
    public static class Global
    {
        public static int LoginUserId { get; set; }
        public static Form FrmMain { get; set; }
    }
}

namespace PELDEBEX.Client.Language
{
    /// <summary>
    /// Gives the client's texts by key, from Language.restext.
    /// </summary>
    public static class LanguageService
    {
        public static string GetString(string key)
        {
            return m_texts.GetString(key);
        }

        private static readonly ResourceManager m_texts =
            new ResourceManager("PELDEBEX.Client.Language", typeof(LanguageService).Assembly);
    }
}

namespace PELDEBEX.Client.Access.Proxy
{
    /// <summary>
    /// Hands the client the server it works with.
    /// </summary>
    public static class ServerProvider
    {
        public static ServerCluster.Server Server { get; set; } = new ServerCluster.Server();
    }
}
