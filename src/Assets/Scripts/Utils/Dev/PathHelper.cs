/*
 * Builds asset paths by changing or stripping extensions and prepending optional folders. Outside
 * play mode it also prepends the Assets folder.
 */
using System.IO;
using UnityEngine;

namespace peldador.Utils
{
    public static class PathHelper
    {
        private static string _mAssetsFolderName = "Assets";
        public static string AssetsFolderName { get { return _mAssetsFolderName; } set { _mAssetsFolderName = value; } }


        public static string WithExtension(this string path, string extension)
        {
            return Path.ChangeExtension(path, extension);
        }

        public static string ToResourcesFilePath(this string path)
        {
            // For example, "Menus\Main.prefab" becomes "Menus/Main", the extensionless
            // forward-slash form that Resources.Load takes.
            return Path.ChangeExtension(path, null).Replace('\\', '/');
        }

        public static string CompletePathToAsset(string path, string extension = "", string addition = "")
        {
            string completePath = path;

            if (extension != string.Empty)
            {
                completePath = completePath.WithExtension(extension);
            }

            if (addition != string.Empty)
            {
                completePath = Path.Combine(addition, completePath);
            }

            // Path "Main" with extension "prefab" and addition "UI" gives "UI/Main.prefab" while
            // playing and "Assets/UI/Main.prefab" in the editor, using the platform separator.
            if (!Application.isPlaying)
                return Path.Combine(AssetsFolderName, completePath);
            else
                return completePath;
        }

        public static string CompletePathToAsset(string path, string extension = "", params string[] additions)
        {
            string additionsString = string.Empty;
            // Folders are combined in order from an empty start, so additions "UI" and "Menus"
            // become "UI/Menus". With no additions the string stays empty and is skipped.
            additions.ForEach(addition => additionsString = Path.Combine(additionsString, addition));

            return CompletePathToAsset(path, extension, additionsString);
        }
    }
}
