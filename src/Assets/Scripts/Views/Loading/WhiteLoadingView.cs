/*
 * Plain loading view taken from a pool. Show turns off layer input and raises its camera to depth
 * 999 above lower-depth cameras; Close restores input and tells its pool element it is finished.
 * Unlike LoadingView, it plays no animation and ignores pause.
 */
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Cydevex.Views.Loading
{
    [PoolElementDescriptor("Prefabs/Views/WhiteLoadingView", 1)]
    [RequireComponent(typeof(PoolElement))]
    public class WhiteLoadingView : MonoBehaviour, ILoadingView
    {

        #region Constants

        private const float LOADING_DEPTH = 999.0f;
        /// <summary>
        /// Public name for this view, matching the last segment of its prefab path.
        /// </summary>
        public const string ALIAS = "WhiteLoadingView";

        #endregion


        #region Fields

        private Camera mCamera;
        private PoolElement mPoolElement;

        #endregion


        #region Properties

        #region ILoadingView

        public GameObject GameObject
        {
            get
            {
                return this.gameObject;
            }
        }

        #endregion

        #endregion



        #region Unity methods

        private void Awake()
        {
            this.mCamera = this.GetComponent<Camera>();
            this.mPoolElement = this.GetComponent<PoolElement>();

            this.mPoolElement.CanBePushed = false;
        }

        #endregion



        #region ILoadingView

        public void Show()
        {
            LayerManager.Instance.ListenInputs = false;
            this.mCamera.depth = LOADING_DEPTH;
        }
        /// <summary>
        /// Input is restored before the pool element is notified.
        /// </summary>
        public void Close()
        {
            LayerManager.Instance.ListenInputs = true;
            this.mPoolElement.OnPoolElementActionFinished();
        }

        #endregion

    }
}
