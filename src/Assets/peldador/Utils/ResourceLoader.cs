/*
 * Loads assets from Resources by folder and file name, using the type name as the file name when
 * none is given, and returns null outside play mode.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class ResourceLoader
    {
        public enum ResourceExtension
        {
            Prefab,
            Asset
        }

        public static T Load<T>(string path, ResourceExtension extension = ResourceExtension.Asset) where T : Object
        {
            return Load<T>(path, typeof(T).Name, ResourceExtension.Asset);
        }

        public static T Load<T>(string path, string fileName, ResourceExtension extension = ResourceExtension.Asset) where T : Object
        {
            if (!Application.isPlaying)
            {
                return null;
            }

            var loaderPath = fileName;
            // A null or empty path loads the file name from the Resources root without calling
            // ToResourcesFilePath.
            if (path != null && !path.Equals(string.Empty))
            {
                loaderPath = System.IO.Path.Combine(path, loaderPath).ToResourcesFilePath();
            }

            return Resources.Load<T>(loaderPath);
        }
    }
}
