/*
 * Exposes the color of a GameObject's Renderer material as an IColorContainer; every get and set
 * looks the Renderer up again with GetComponent.
 */
using UnityEngine;

namespace peldador.Utils
{
    public class GameObjectColorContainer : IColorContainer
    {
        private GameObject mGameObject;

        public GameObjectColorContainer (GameObject gameObject)
        {
            mGameObject = gameObject;
        }

        #region IColorContainer implementation
        public Color Color
        {
            get
            {
                return mGameObject.GetComponent<Renderer> ().material.color;
            }
            set
            {
                mGameObject.GetComponent<Renderer> ().material.color = value;
            }
        }
        #endregion
    }
}
