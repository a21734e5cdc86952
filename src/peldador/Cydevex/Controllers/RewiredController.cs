/*
 * Wraps Rewired player 0 as a game controller. It also copies the CnControls touch input into a
 * Rewired custom controller, so touch and physical devices drive the same Rewired actions. The
 * constructor subscribes to Rewired's input-update, connect and disconnect events, then decides
 * whether the touch controller should be attached; it stays attached only while neither a mouse
 * nor a joystick is assigned. Command queries map command strings to Rewired action ids for
 * press-down or release. Rewired must already be set up when this is constructed, because
 * ReInput.players is used immediately.
 */
using peldador.Utils;
using Rewired;
using UnityEngine;
using InputManager = Rewired.InputManager;

namespace peldador.Cydevex.Controllers
{
    public class RewiredController : BaseController, IFishingJoystickOwner, IWalkJoystickOwner
    {
        private const int APPLE_TV_CONTROLLER_ID = 114;
        /// <summary>
        /// Matched as a case-sensitive substring of the joystick's name.
        /// </summary>
        private const string APPLE_TV_IDENTIFIER = "Siri";
        /// <summary>
        /// The tag the touch custom controller carries in the Rewired setup. It is looked up once,
        /// in the constructor.
        /// </summary>
        private const string CUSTOM_CONTROLLER_TAG = "TouchController";

        private readonly Player mPlayer;
        private readonly CustomController mCustomController;

        public Vector2 WalkJoystickOffset
        {
            get
            {
                // Player.GetAxis combines every controller assigned to player 0, including the
                // touch controller when it is attached.
                var x = mPlayer.GetAxis(RewiredConsts.Action.HORIZONTAL);
                var y = mPlayer.GetAxis(RewiredConsts.Action.VERTICAL);

                var offset = new Vector2(x, y);
                return offset;
            }
        }

        public Vector2 FishingJoystickOffset
        {
            get
            {
                var x = mPlayer.GetAxis(RewiredConsts.Action.HORIZONTAL_FISHING);
                var y = mPlayer.GetAxis(RewiredConsts.Action.VERTICAL_FISHING);

                var offset = new Vector2(x, y);
                return offset;
            }
        }

        public bool HasJoystickAssigned
        {
            // Counts only joysticks assigned to player 0, not every joystick that is connected.
            get { return mPlayer.controllers.joystickCount > 0; }
        }

        public bool HasOnlyAppleTVJoystickAssigned
        {
            get
            {
                // True only when exactly one joystick is assigned and its name contains the Siri
                // marker. With zero joysticks the count check short-circuits, so First never runs.
                return mPlayer.controllers.joystickCount == 1 &&
                       IsAppleTVJoystick(mPlayer.controllers.Joysticks.First());

            }
        }

        public bool HasCustomControllerAssigned
        {
            get { return mPlayer.controllers.customControllerCount > 0; }
        }

        public bool HasMouseAssigned
        {
            // Requires the mouse to be both assigned and connected.
            get { return mPlayer.controllers.hasMouse && mPlayer.controllers.Mouse.isConnected; }
        }

        public RewiredController()
        {
            // The player must be fetched first, because the controller lookup and
            // EvaluateTouchNecessity both go through it.
            mPlayer = ReInput.players.GetPlayer(0);
            ReInput.InputSourceUpdateEvent += OnInputSourceUpdateEvent;
            ReInput.ControllerConnectedEvent += OnControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnectedEvent;
            // Must be assigned before EvaluateTouchNecessity runs below, since that method adds or
            // removes this controller.
            mCustomController = mPlayer.controllers.GetControllerWithTag<CustomController>(CUSTOM_CONTROLLER_TAG);
            // Sets the touch attachment from the current devices, so it is correct before any
            // connect or disconnect event fires.
            EvaluateTouchNecessity();
        }

        private bool IsAppleTVJoystick(Joystick joystick)
        {
            return joystick.name.Contains(APPLE_TV_IDENTIFIER);
        }

        private void OnControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
        {
            EvaluateTouchNecessity();
        }

        private void OnControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj)
        {
            EvaluateTouchNecessity();
        }

        /// <summary>
        /// Runs on every Rewired input-source update. It copies the touch button and the four touch
        /// axes into the custom controller only while that controller is connected.
        /// </summary>
        private void OnInputSourceUpdateEvent()
        {
            if (mCustomController.isConnected)
            {
                // Only the press-down state is copied, so the custom button is true only when
                // CnControls reports a new press, not while the button is held.
                mCustomController.SetButtonValue("DefaultButton", CnControls.CnInputManager.GetButtonDown("Attack"));
                mCustomController.SetAxisValue("LeftAxisX", CnControls.CnInputManager.GetAxis("Horizontal"));
                mCustomController.SetAxisValue("LeftAxisY", CnControls.CnInputManager.GetAxis("Vertical"));
                mCustomController.SetAxisValue("RightAxisX", CnControls.CnInputManager.GetAxis("HorizontalFishing"));
                mCustomController.SetAxisValue("RightAxisY", CnControls.CnInputManager.GetAxis("VerticalFishing"));
            }
        }

        private void EvaluateTouchNecessity()
        {
            // Example: plugging in a joystick makes HasJoystickAssigned true, so the touch
            // controller is removed. Once no joystick or mouse is assigned, touch is added back.
            var shouldShowTouchUI = !HasMouseAssigned && !HasJoystickAssigned;

            if (shouldShowTouchUI)
            {
                mPlayer.controllers.AddController(mCustomController, false);
            }
            else
            {
                mPlayer.controllers.RemoveController(mCustomController);
            }
        }

        public bool IsAppleTVAiming()
        {
            // Picks the first assigned joystick whose name contains the Siri marker and reports
            // whether any of its buttons is held.
            var firstJoystick = mPlayer.controllers.Joysticks.First(IsAppleTVJoystick);

            if (firstJoystick != null)
            {
                return firstJoystick.GetAnyButton();
            }

            return false;
        }

        /// <summary>
        /// Held commands are not reported; only press-down and release are mapped.
        /// </summary>
        public override bool IsMakingCommand(string commandName)
        {
            return false;
        }


        /// <summary>
        /// Command strings match exactly and case-sensitively, and any name not listed falls
        /// through to false.
        /// </summary>
        public override bool IsMakingCommandDown(string commandName)
        {
            switch (commandName)
            {
                case "ATTACK":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.ATTACK_BUTTON);

                case "AIM":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.AIM_BUTTON);

                case "PAUSE":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.PAUSE);

                case "BACK":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.BACK);

                case "COMMIT":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.COMMIT);

                case "UP":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.UP);

                case "DOWN":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.DOWN);

                case "RIGHT":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.RIGHT);

                case "LEFT":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.LEFT);

                case "TAB_BACK":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.TAB_BACK);

                case "TAB_NEXT":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.TAB_NEXT);

                case "SETTINGS":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.SETTINGS);

                case "X_TO_PLAY":
                    return mPlayer.GetButtonDown(RewiredConsts.Action.X_TO_PLAY);
            }

            return false;
        }

        /// <summary>
        /// ATTACK has no release mapping here, so a release query for ATTACK returns false.
        /// </summary>
        public override bool IsMakingCommandUp(string commandName)
        {
            switch (commandName)
            {
                case "AIM":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.AIM_BUTTON);

                case "PAUSE":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.PAUSE);

                case "BACK":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.BACK);

                case "COMMIT":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.COMMIT);

                case "UP":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.UP);

                case "DOWN":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.DOWN);

                case "RIGHT":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.RIGHT);

                case "LEFT":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.LEFT);

                case "TAB_BACK":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.TAB_BACK);

                case "TAB_NEXT":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.TAB_NEXT);

                case "SETTINGS":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.SETTINGS);

                case "X_TO_PLAY":
                    return mPlayer.GetButtonUp(RewiredConsts.Action.X_TO_PLAY);
            }

            return false;
        }

        public override bool IsMakingAnyCommandUp()
        {
            // True if any button of player 0 was released, regardless of which action it maps to.
            return mPlayer.GetAnyButtonUp();
        }
    }
}
