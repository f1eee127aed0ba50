// Stand-in for the NativeShare plugin (PartaGames.Social): the share sheet, which logs what it is handed.
namespace PartaGames.Social
{
    public static class NativeShare
    {
        public static void Share(string title, string text, string fileProviderName)
        {
            UnityEngine.Debug.Log("Share: \"" + title + "\" \"" + text + "\"");
        }

        public static void Share(string title, string text, string path, string mimeType, string fileProviderName)
        {
            UnityEngine.Debug.Log("Share: \"" + title + "\" \"" + text + "\" " + path + " (" + mimeType + ")");
        }
    }
}
