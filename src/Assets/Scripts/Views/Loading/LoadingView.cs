/*
 * Full-screen loading view taken from a pool. Show turns off layer input, raises its camera to
 * depth 999 so it draws over lower-depth cameras, restarts the Loading animation and subscribes to
 * pause changes. Close turns input back on, stops the animator, tells its pool element it is
 * finished and unsubscribes. Each Show adds one pause handler and only Close removes one, so the
 * two calls need to alternate.
 */
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;
using Behaviour = UnityEngine.Behaviour;

namespace peldador.Cydevex.Views.Loading
{
    [PoolElementDescriptor("Prefabs/Views/LoadingView", 1)]
    [RequireComponent(typeof(PoolElement))]
    [RequireComponent(typeof(PausableBehaviour))]
    public class LoadingView : MonoBehaviour, ILoadingView
    {
        #region Constants

        private const float LOADING_DEPTH = 999.0f;
        private const string LOADING_ANIMATION_NAME = "Loading";

        #endregion



        #region Fields

        private Camera mCamera;
        private PoolElement mPoolElement;
        private PausableBehaviour mPausableBehaviour;

        #endregion



        #region Serialized variables

        [SerializeField]
        private Animator _animator;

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
            this.mPausableBehaviour = this.GetComponent<PausableBehaviour>();

            this.mPoolElement.CanBePushed = false;
        }

        #region Event handlers

        /// <summary>
        /// Only reacts while the view is shown; if pausing begins while the animator is disabled,
        /// the animator is switched back on. Resuming changes nothing.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (pausableBehaviour.IsPaused && !this._animator.enabled)
            {
                this._animator.enabled = true;
            }
        }

        #endregion

        #endregion



        #region ILoadingView

        public void Show()
        {
            LayerManager.Instance.ListenInputs = false;
            this.mCamera.depth = LOADING_DEPTH;
            // Starts the Loading animation from its first frame on layer 0 on every Show.
            this._animator.Play(LOADING_ANIMATION_NAME, 0, 0.0f);
            this.mPausableBehaviour.PauseStateChanged += this.OnPauseStateChanged;
        }

        public void Close()
        {
            LayerManager.Instance.ListenInputs = true;
            this._animator.Stop();
            this.mPoolElement.OnPoolElementActionFinished();
            this.mPausableBehaviour.PauseStateChanged -= this.OnPauseStateChanged;
        }

        #endregion

    }
}
