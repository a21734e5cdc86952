/*
 * Controls the in-game HUD. It shows the touch controls and pause button only when the Rewired
 * controller has neither a joystick nor a mouse assigned, and checks this again whenever a device
 * connects or disconnects. Awake also stretches the free-joystick touch area and enables only the
 * joystick style saved in settings. Escape or the PAUSE command opens a pause view one layer above
 * this camera. While the pause view is open, the EventSystem is disabled until the view reports
 * Closed, and a new pause cannot open until it reports RemovedTotally.
 */
using UnityEngine;
using Rewired;
using peldador.Cydevex.Controllers;
using UnityEngine.UI;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Utils.LayerSystem;
using UnityEngine.EventSystems;

namespace peldador.Cydevex.Views
{
    public class ControllerHUD : MonoBehaviour
    {
        private Camera mCamera;
        private LevelManagement.Level mLevel;
        private PauseView mPauseView;
        private EventSystem mEventSystem;
        /// <summary>
        /// Set when the pause view opens and cleared only on RemovedTotally; it blocks repeated
        /// pause requests in between.
        /// </summary>
        private bool mIsShowingPause;
        
        private peldador.Cydevex.Controllers.RewiredController mRewiredController;

        [SerializeField] RectTransform _joystickTransform;
        [SerializeField] RectTransform _fixedJoystickTransform;
        [SerializeField] RectTransform _fishJoystickTransform;
        [SerializeField] GameObject _mobileControls;
        [SerializeField] GameObject _pauseButton;

        void Awake()
        {
            mCamera = GetComponentInParent<Camera>();
            mEventSystem = GetComponent<EventSystem>();
            // Must be assigned before EvaluateJoystickPresence, which reads it.
            mRewiredController = ControllerManager.GetController<RewiredController>();
            ReInput.ControllerConnectedEvent += OnControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnectedEvent;
            EvaluateJoystickPresence();
            
            RectTransform panel = this.GetComponent<RectTransform>();
            float halfWidthOption1 = panel.sizeDelta.x / 2;
            float halfWidthOption2 = Screen.width / 2f; 
            float halfWidthOption3 = _joystickTransform.sizeDelta.x;
            float halfWidthOption4 = 700; 
            Debug.Log("halfWidthOption1: " + halfWidthOption1);
            Debug.Log("halfWidthOption2: " + halfWidthOption2);
            Debug.Log("halfWidthOption3: " + halfWidthOption3);
            Debug.Log("halfWidthOption4: " + halfWidthOption4);

            float heightOption1 = panel.sizeDelta.y;
            float heightOption2 = Screen.height;
            float heightOption3 = _joystickTransform.sizeDelta.y;
            float heightOption4 = 1000;
            Debug.Log("heightOption1: " + heightOption1);
            Debug.Log("heightOption2: " + heightOption2);
            Debug.Log("heightOption3: " + heightOption3);
            Debug.Log("heightOption4: " + heightOption4);

            // Each dimension takes the largest candidate, which also enforces a minimum of 1000
            // high and 700 wide. For example, a 1920x1080 panel and screen with a 400x400 joystick
            // give width max(960, 960, 400, 700) = 960 and height max(1080, 1080, 400, 1000) =
            // 1080.
            float height = Mathf.Max(heightOption1, heightOption2, heightOption3, heightOption4);
            float halfWidth = Mathf.Max(halfWidthOption1, halfWidthOption2, halfWidthOption3, halfWidthOption4);

            // Only the free-joystick area is resized. Anchoring it at zero lets the new size
            // extend from its anchor.
            _joystickTransform.anchoredPosition = Vector2.zero;
            _joystickTransform.sizeDelta = new Vector2(halfWidth, height);

            var currentJoystickType = SaveManager.GetCurrentTouchMovementControllerType();
            // At most one joystick style is enabled; a saved type matching neither value leaves
            // both off.
            _joystickTransform.gameObject.SetActive(currentJoystickType == TouchMovementControllerTypes.Free);
            _fixedJoystickTransform.gameObject.SetActive(currentJoystickType == TouchMovementControllerTypes.Fixed);
        }

        void OnControllerConnectedEvent(ControllerStatusChangedEventArgs controllerStatusChangedEventArgs)
        {
            EvaluateJoystickPresence();
        }

        void OnControllerDisconnectedEvent(ControllerStatusChangedEventArgs controllerStatusChangedEventArgs)
        {
            EvaluateJoystickPresence();
        }

        void EvaluateJoystickPresence()
        {
            var joystickAssigned = mRewiredController.HasJoystickAssigned;
            var mouseAssigned = mRewiredController.HasMouseAssigned;
            // Touch controls and the pause button appear together, only when no joystick and no
            // mouse are assigned.
            _mobileControls.gameObject.SetActive(!joystickAssigned && !mouseAssigned);
            _pauseButton.gameObject.SetActive(!joystickAssigned && !mouseAssigned);
        }

        void OnClosed(PauseView pauseView)
        {
            // Input comes back as soon as the pause view closes, but another pause can still not
            // open until RemovedTotally.
            SetInputState(true);
        }

        void Update()
        {
            // Triggers on key release, and is checked every frame even while the EventSystem is
            // disabled; mIsShowingPause stops a second pause view.
            if (Input.GetKeyUp(KeyCode.Escape) || ControllerManager.TestCommandUp("PAUSE"))
                OnPauseClick();
        }

        void OnRemovedTotally(PauseView pauseView)
        {
            mIsShowingPause = false;
        }

        void OnDestroy()
        {
            // ReInput events are static and would keep calling this destroyed component unless
            // unsubscribed.
            ReInput.ControllerConnectedEvent -= OnControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent -= OnControllerDisconnectedEvent;
        }

        public void OnPauseClick()
        {
            if (!mIsShowingPause)
            {
                // The pause view is loaded once and reused, so its event handlers are attached
                // only once.
                if (mPauseView == null)
                {
                    mPauseView = ViewLoader.Instance.LoadView(ViewsNames.PauseView).GetComponent<PauseView>();
                    mPauseView.Closed += OnClosed;
                    mPauseView.RemovedTotally += OnRemovedTotally;
                }
                // UI input is disabled before the layer is added, so HUD buttons cannot respond
                // while the pause view opens.
                SetInputState(false);
                mIsShowingPause = true;
                // The depth is placed one above this HUD's camera so the pause view draws on top
                // of it.
                LayerManager.Instance.AddLayerOnTop(mPauseView.gameObject, true, null, false, false, mCamera.depth + 1);
            }
        }

        public void OnPauseButtonPointerDown()
        {
            SoundManager.PlayGenericButtonDown();
        }

        public void OnPauseButtonPointerUp()
        {
            SoundManager.PlayGenericButtonUp();
        }

        public void SetInputState(bool enabled)
        {
            // Enabling or disabling the EventSystem on this object turns its UI input processing
            // on or off.
            mEventSystem.enabled = enabled;
        }
    }
}
