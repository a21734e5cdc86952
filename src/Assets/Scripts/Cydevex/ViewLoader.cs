/*
 * Creates a persistent singleton component that instantiates view prefabs from Resources, either
 * at once or through a coroutine that hands the clone to a callback. Initialize must run before
 * Instance is used, or Instance is null.
 */
#region Usings

using peldador.Cydevex.Views;
using System;
using System.Collections;
using UnityEngine;

#endregion

namespace peldador.Cydevex
{
    public class ViewLoader : MonoBehaviour
    {
        #region Properties & Fields

        private static ViewLoader _sInstance = null;

        public static ViewLoader Instance
        {
            get { return _sInstance; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The enum member's name is the file name, so each prefab under Resources/Prefabs/Views
        /// must be named exactly like its ViewsNames member.
        /// </summary>
        private string GetPrefabName(ViewsNames viewName)
        {
            return "Prefabs/Views/" + viewName;
        }

        #endregion

        #region Final Methods

        /// <summary>
        /// The GameObject survives scene loads, so the coroutines started on it keep running across
        /// scenes. Calling this again creates another object and replaces the stored instance.
        /// </summary>
        public static void Initialize()
        {
            var go = new GameObject(typeof(ViewLoader).Name);
            DontDestroyOnLoad(go);
            _sInstance = go.AddComponent<ViewLoader>();
        }

        public GameObject LoadView(ViewsNames viewName)
        {
			var prefab = Resources.Load<GameObject>(GetPrefabName(viewName));
			return Instantiate(prefab);
        }

        public void LoadViewAsync(ViewsNames viewName, Action<GameObject> onLoad)
        {
            StartCoroutine(CreateLoadViewAsyncEnumerator(viewName, onLoad));
        }

        /// <summary>
        /// Polls once per frame until loading finishes, then clones the loaded asset and passes the
        /// clone to onLoad before ending.
        /// </summary>
        private IEnumerator CreateLoadViewAsyncEnumerator(ViewsNames viewName, Action<GameObject> onLoad)
        {
            var request = Resources.LoadAsync(GetPrefabName(viewName));
            while (!request.isDone)
            {
                yield return null;
            }

            var clonnedView = (GameObject)Instantiate(request.asset);
            onLoad(clonnedView);
            
            yield return request;
        }

        #endregion
    }
}
