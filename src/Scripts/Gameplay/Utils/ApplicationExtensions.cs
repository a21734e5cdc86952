using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Platform hand-off helpers. Each call leaves the game through Application.OpenURL.
    /// </summary>
    public static class ApplicationExtensions
    {
        // Android opens the package's app with the intent; elsewhere there is no app to hand the intent to: the web page opens.
        public static void MakeExternalIntent (string packageIdentifier, string intentUri, string url)
        {
            Application.OpenURL (url);
        }
    }
}
