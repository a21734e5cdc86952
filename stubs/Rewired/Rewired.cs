// Stand-in for Rewired's ReInput, players, controllers and InputManager: actions read the button and axis values that the host (or a custom controller) sets; no devices.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static event Action InputSourceUpdateEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;
        public static PlayerHelper players { get; private set; } = new PlayerHelper();

        internal static readonly List<Controller> customControllers = new List<Controller>();
        internal static ActionElementMap[] keyboardMap = new ActionElementMap[0];
        internal static ActionElementMap[] customControllerMap = new ActionElementMap[0];
        static int sUpdatedFrame = -1;

        public class PlayerHelper
        {
            readonly Dictionary<int, Player> mPlayers = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                // Any id yields a player here, made on first request, while Rewired returns null
                // for an id that is not defined in its Input Manager.
                if (!mPlayers.TryGetValue(playerId, out Player player)) mPlayers[playerId] = player = new Player(playerId);
                return player;
            }
        }

        // Stand-in's own: the host plugs a controller (a new Joystick, or a player's controllers.Mouse) into a player, or pulls it out.
        public static void Connect(Controller controller, int playerId = 0)
        {
            controller.isConnected = true;
            players.GetPlayer(playerId).controllers.AddController(controller, true);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(controller.name));
        }

        public static void Disconnect(Controller controller)
        {
            controller.isConnected = false;
            controller.player?.controllers.RemoveController(controller);
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(controller.name));
        }

        // Stand-in's own: forget all players, controllers and handlers (between tests).
        public static void Reset()
        {
            players = new PlayerHelper();
            customControllers.Clear();
            keyboardMap = new ActionElementMap[0];
            customControllerMap = new ActionElementMap[0];
            InputSourceUpdateEvent = null;
            ControllerConnectedEvent = null;
            ControllerDisconnectedEvent = null;
            sUpdatedFrame = -1;
        }

        // Input sources update once a frame, before the first value is read in that frame.
        internal static void UpdateInputSources()
        {
            // Rewired raises this event every frame while it updates input, even when nothing
            // reads input; here a frame with no read raises nothing.
            if (sUpdatedFrame == Time.frameCount) return;
            sUpdatedFrame = Time.frameCount;
            InputSourceUpdateEvent?.Invoke();
        }
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public readonly string controllerName;
        public ControllerStatusChangedEventArgs(string controllerName) { this.controllerName = controllerName; }
    }

    public abstract class Controller
    {
        public string name;
        public string tag;
        public bool isConnected = true;
        internal Player player;
    }

    public class Joystick : Controller
    {
        readonly HashSet<int> mPressed = new HashSet<int>();

        public Joystick(string name) { this.name = name; }

        // Stand-in's own: the host presses a joystick button.
        public void SetButtonValue(int index, bool value) { if (value) mPressed.Add(index); else mPressed.Remove(index); }
        public bool GetAnyButton() { return mPressed.Count > 0; }
    }

    public class Mouse : Controller
    {
        public Mouse() { name = "Mouse"; isConnected = false; }
    }

    public class CustomController : Controller
    {
        internal readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
        internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public CustomController(string tag) { this.tag = tag; name = tag; }

        public void SetButtonValue(string name, bool value) { buttons[name] = value; }
        public void SetAxisValue(string name, float value) { axes[name] = value; }

        // Stand-in's own: which action an element drives while the controller is assigned to a player.
        public void Map(string element, int action) { map[element] = action; }
        public void Map(string element, string action) { map[element] = action; }
    }

    public class Player
    {
        class ActionState { public bool value, prev, seen; public float axis; public int frame = -1; }

        public readonly int id;
        public readonly ControllerHelper controllers;
        readonly Dictionary<object, ActionState> mActions = new Dictionary<object, ActionState>();

        public Player(int id) { this.id = id; controllers = new ControllerHelper(this); }

        public class ControllerHelper
        {
            readonly Player mPlayer;
            readonly List<Joystick> mJoysticks = new List<Joystick>();
            internal readonly List<CustomController> custom = new List<CustomController>();

            internal ControllerHelper(Player player) { mPlayer = player; }

            public int joystickCount { get { return mJoysticks.Count; } }
            public IList<Joystick> Joysticks { get { return mJoysticks.AsReadOnly(); } }
            public int customControllerCount { get { return custom.Count; } }
            public Mouse Mouse { get; } = new Mouse();
            public bool hasMouse { get; private set; }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null) return;
                if (removeFromOtherPlayers && controller.player != null && controller.player != mPlayer) controller.player.controllers.RemoveController(controller);
                controller.player = mPlayer;
                if (controller is Joystick j && !mJoysticks.Contains(j)) mJoysticks.Add(j);
                else if (controller is CustomController c && !custom.Contains(c)) custom.Add(c);
                else if (controller == Mouse) hasMouse = true;
            }

            public void RemoveController(Controller controller)
            {
                if (controller == null) return;
                if (controller is Joystick j) mJoysticks.Remove(j);
                else if (controller is CustomController c) custom.Remove(c);
                else if (controller == Mouse) hasMouse = false;
                if (controller.player == mPlayer) controller.player = null;
            }

            public T GetControllerWithTag<T>(string tag) where T : Controller
            {
                foreach (var c in custom) if (c.tag == tag && c is T t) return t;
                foreach (var j in mJoysticks) if (j.tag == tag && j is T t) return t;
                // This also searches controllers that are not assigned to this player, while
                // Rewired's method looks only at the player's own controllers.
                foreach (var c in ReInput.customControllers) if (c.tag == tag && c is T t) return t;
                if (typeof(T) != typeof(CustomController)) return null;
                // Custom controllers are defined in the input manager's setup: any tag asked for exists.
                var created = new CustomController(tag);
                foreach (var m in ReInput.customControllerMap) created.Map(m.element, m.actionId);
                ReInput.customControllers.Add(created);
                return created as T;
            }
        }

        // Stand-in's own: the host sets an action's value, by the id or name that code passes.
        public void SetButton(int action, bool value) { Get(action).value = value; }
        public void SetButton(string action, bool value) { Get(action).value = value; }
        public void SetAxis(int action, float value) { Get(action).axis = value; }
        public void SetAxis(string action, float value) { Get(action).axis = value; }

        public float GetAxis(int action) { return ReadAxis(action); }
        public float GetAxis(string action) { return ReadAxis(action); }
        public bool GetButton(int action) { return Read(action).value; }
        public bool GetButton(string action) { return Read(action).value; }
        public bool GetButtonDown(int action) { var a = Read(action); return a.value && !a.prev; }
        public bool GetButtonDown(string action) { var a = Read(action); return a.value && !a.prev; }
        public bool GetButtonUp(int action) { var a = Read(action); return !a.value && a.prev; }
        public bool GetButtonUp(string action) { var a = Read(action); return !a.value && a.prev; }

        public bool GetAnyButtonUp()
        {
            foreach (var c in controllers.custom) foreach (var action in c.map.Values) Get(action);
            foreach (var m in ReInput.keyboardMap) Get(m.actionId);
            bool any = false;
            foreach (var key in new List<object>(mActions.Keys)) { var a = Read(key); any |= !a.value && a.prev; }
            return any;
        }

        ActionState Get(object key)
        {
            if (!mActions.TryGetValue(key, out ActionState a)) mActions[key] = a = new ActionState();
            return a;
        }

        // Down and Up compare with the value read in an earlier frame (Time.frameCount), so they hold for one frame;
        // keys compare with the previous frame, as the engine's Input knows it.
        (bool value, bool prev) Read(object key)
        {
            ReInput.UpdateInputSources();
            var a = Get(key);
            bool value = a.value, keys = false, keysBefore = false;
            foreach (var c in controllers.custom)
                foreach (var m in c.map)
                    if (m.Value.Equals(key) && c.buttons.TryGetValue(m.Key, out bool b)) value |= b;
            foreach (var m in ReInput.keyboardMap)
                if (key.Equals(m.actionId)) { keys |= IsPressed(m); keysBefore |= WasPressed(m); }
            // Rewired keeps each action's previous value per frame whether or not it is read; here
            // prev moves on only in a frame that reads the action, so it holds the value from the
            // latest earlier read.
            if (a.frame != Time.frameCount) { a.prev = a.seen; a.frame = Time.frameCount; }
            a.seen = value;
            return (value || keys, a.prev || keysBefore);
        }

        float ReadAxis(object key)
        {
            ReInput.UpdateInputSources();
            float value = Get(key).axis;
            foreach (var c in controllers.custom)
                foreach (var m in c.map)
                    if (m.Value.Equals(key) && c.axes.TryGetValue(m.Key, out float v) && Math.Abs(v) > Math.Abs(value)) value = v;
            float keys = 0f;
            foreach (var m in ReInput.keyboardMap)
                if (key.Equals(m.actionId) && IsPressed(m)) keys += m.axisContribution;
            return Math.Abs(keys) > Math.Abs(value) ? Mathf.Clamp(keys, -1f, 1f) : value;
        }

        // Keyboard keys always drive their actions; mouse buttons (KeyCode.Mouse0...) only while the mouse is assigned to the player.
        bool IsPressed(ActionElementMap m)
        {
            KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), m.element);
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) return controllers.hasMouse && Input.GetMouseButton(key - KeyCode.Mouse0);
            return Input.GetKey(key);
        }

        bool WasPressed(ActionElementMap m)
        {
            KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), m.element);
            if (key < KeyCode.Mouse0 || key > KeyCode.Mouse2) return Input.GetKey(key) && !Input.GetKeyDown(key) || Input.GetKeyUp(key);
            int button = key - KeyCode.Mouse0;
            return controllers.hasMouse && (Input.GetMouseButton(button) && !Input.GetMouseButtonDown(button) || Input.GetMouseButtonUp(button));
        }
    }

    // Stand-in's own: an element (a KeyCode name for the keyboard and mouse, an element name for a custom controller) driving an action.
    [Serializable]
    public class ActionElementMap
    {
        public string element;
        public int actionId;
        public float axisContribution = 1f;
    }

    // The Rewired Input Manager of the scene: its editor data holds the keyboard/mouse map and the touch controller's element map.
    public class InputManager : MonoBehaviour
    {
        [SerializeField] ActionElementMap[] _keyboardMap = new ActionElementMap[0];
        [SerializeField] ActionElementMap[] _customControllerMap = new ActionElementMap[0];

        void Awake()
        {
            ReInput.keyboardMap = _keyboardMap;
            ReInput.customControllerMap = _customControllerMap;
        }
    }
}
