/*
 * Holds the settings AuthService copies in its constructor, including the per-platform app ids
 * used to build redirect URIs.
 */
namespace MSAL
{
    public class MSAL_Config
    {
        public string SecurityGroup { get; set; }
        public string ClientID { get; set; }
        public string Authority { get; set; }
        public string SignatureHash { get; set; }
        public string AppId_Android { get; set; }
        public string AppId_iOS { get; set; }
    }
}
