/*
 * Keeps a stack of layer objects, giving each camera a depth one above the current highest, and
 * routes input from the top down to registered IInputReceivable components. Adding or removing a
 * layer plays its LayerSlice children one after another, in InsertionOrder or reversed when
 * removing, stepped with unscaled time. Input is blocked while any such effect runs. Initialize
 * creates the persistent instance and stores the screen normalizers, and Instance is null until
 * then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public class LayerManager : MonoBehaviour
    {
        /// <summary>
        /// A receiver, plus whether it stops input from reaching receivers registered below it.
        /// </summary>
        private class InputReceivableEntry
        {
            public IInputReceivable InputReceivable;
            public bool Exclusive;
        }

        /// <summary>
        /// Progress of one show or hide effect; CurrentSlice counts finished slices, and the effect
        /// ends when it reaches Slices.Length.
        /// </summary>
        private class LayerEffect
        {
            public GameObject Layer;
            public bool Removing;
            public LayerSlice[] Slices;
            public int CurrentSlice;
        }

        private static LayerManager _sInstance;

        public static LayerManager Instance
        {
            get { return _sInstance; }
        }

        public static float RequiredOrtographicSize { get; private set; }
        public static float ScreenWidthNormalizer { get; private set; }
        public static float ScreenHeightNormalizer { get; private set; }

        public float YOffset;
        public float ZOffset;
        public bool ListenInputs = true;

        private List<GameObject> mLayers = new List<GameObject>();
        private List<GameObject> mRemovedLayers = new List<GameObject>();
        private List<InputReceivableEntry> mInputReceivables = new List<InputReceivableEntry>();
        private List<LayerEffect> mLayerEffects = new List<LayerEffect>();
        private InputManager mInputManager = new InputManager();
        private bool mInputBlocked;

        public static void Initialize(int width, int height, float orthographicSize, bool multiTouchEnabled)
        {
            RequiredOrtographicSize = orthographicSize;
            // This is the ratio of design size to actual screen size; 1080 over a 2160-pixel-wide
            // screen gives 0.5.
            ScreenWidthNormalizer = width / (float)Screen.width;
            ScreenHeightNormalizer = height / (float)Screen.height;
            Input.multiTouchEnabled = multiTouchEnabled;

            var go = new GameObject(typeof(LayerManager).Name);
            // The object survives scene loads, so layer and input state persist across scenes.
            DontDestroyOnLoad(go);
            _sInstance = go.AddComponent<LayerManager>();
        }

        private void Awake()
        {
            mInputManager.Touched += OnTouched;
        }

        private void Update()
        {
            // Iterates a copy because finished effects are removed during the loop.
            foreach (LayerEffect layerEffect in mLayerEffects.ToArray())
            {
                // Only the current slice of each effect is updated per frame; when it returns true
                // the next slice takes over from the following frame.
                if (layerEffect.Slices[layerEffect.CurrentSlice].UpdateSlice(Time.unscaledDeltaTime))
                {
                    layerEffect.CurrentSlice++;
                }

                if (layerEffect.CurrentSlice == layerEffect.Slices.Length)
                {
                    mLayerEffects.Remove(layerEffect);
                    // Finishing an effect sets the block flag from whether other effects remain,
                    // replacing any value set meanwhile.
                    mInputBlocked = mLayerEffects.Count > 0;
                    FinishLayerEffect(layerEffect.Layer, layerEffect.Removing);
                }
            }

            // While input is disabled or blocked, escape, generic and touch input are dropped, but
            // effects still advance above.
            if (!ListenInputs || mInputBlocked)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SendToTopInputReceivables(inputReceivable => inputReceivable.OnEscapeKeyDown());
            }

            SendToTopInputReceivables(inputReceivable => inputReceivable.OnTestGenericInput());

            mInputManager.Update();
        }

        private void OnTouched(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            SendToTopInputReceivables(inputReceivable => inputReceivable.OnTouch(screenPosition, touchPhase, fingerId));
        }

        private void SendToTopInputReceivables(Func<IInputReceivable, bool> send)
        {
            // Entries whose receiver is null are dropped before sending.
            mInputReceivables.RemoveAll(entry => entry.InputReceivable == null);

            // Walks from the newest entry down; the Count check keeps the index valid if a
            // receiver unregisters entries during send.
            for (int i = mInputReceivables.Count - 1; i >= 0 && i < mInputReceivables.Count; i--)
            {
                InputReceivableEntry entry = mInputReceivables[i];

                // Stops at the first receiver that reports handling the input, at an exclusive
                // receiver even if it declined, or once input gets disabled or blocked.
                if (send(entry.InputReceivable) || entry.Exclusive || !ListenInputs || mInputBlocked)
                {
                    return;
                }
            }
        }

        public bool IsRegistered(IInputReceivable inputReceivable)
        {
            return mInputReceivables.Exists(entry => entry.InputReceivable == inputReceivable);
        }

        /// <summary>
        /// Re-registering moves a receiver to the top instead of duplicating it, and blockInput
        /// replaces the current block flag.
        /// </summary>
        public void RegisterInputReceivableOnTop(IInputReceivable inputReceivable, bool exclusive, bool blockInput)
        {
            UnregisterInputReceivable(inputReceivable);
            mInputReceivables.Add(new InputReceivableEntry { InputReceivable = inputReceivable, Exclusive = exclusive });
            mInputBlocked = blockInput;
        }

        public void UnregisterInputReceivable(IInputReceivable inputReceivable)
        {
            mInputReceivables.RemoveAll(entry => entry.InputReceivable == inputReceivable);
        }

        public void ForceInputBlockValue(bool blocked)
        {
            mInputBlocked = blocked;
        }

        /// <summary>
        /// Returns the largest camera depth among the current layers, floored at 0, so the first
        /// camera layer gets depth 1.
        /// </summary>
        public float GetCurrentMaxDepth()
        {
            float maxDepth = 0f;

            foreach (GameObject layer in mLayers)
            {
                Camera camera = layer.GetComponent<Camera>();

                if (camera != null)
                {
                    maxDepth = Mathf.Max(maxDepth, camera.depth);
                }
            }

            return maxDepth;
        }

        /// <summary>
        /// With YOffset 2 and ZOffset -1, depth 3 is placed at (0, 6, -3).
        /// </summary>
        public Vector3 GetLayerPosition(float depth)
        {
            return new Vector3(0f, depth * YOffset, depth * ZOffset);
        }

        public void AddLayerOnTop(GameObject layer, bool activateInput = true, object dataPack = null, bool immediately = false, bool unstacking = false, float? cameraDepth = null)
        {
            // If current layers have camera depths 1 and 2, the new layer gets depth 3 unless
            // cameraDepth is given.
            float depth = cameraDepth ?? GetCurrentMaxDepth() + 1;

            layer.SetActive(true);

            Camera camera = layer.GetComponent<Camera>();
            if (camera != null)
            {
                camera.depth = depth;
            }

            LayerSlice[] slices = layer.GetComponentsInChildren<LayerSlice>(true);

            // A layer returning after removal has its slices reset before they are positioned.
            if (mRemovedLayers.Remove(layer))
            {
                slices.ForEach(slice => slice.Reset());
            }

            layer.transform.position = GetLayerPosition(depth);
            slices.ForEach(slice => slice.OnLayerPositionSet());

            mLayers.Add(layer);

            IInputReceivable inputReceivable = layer.GetComponent<IInputReceivable>();
            if (inputReceivable != null)
            {
                // activateInput becomes the exclusive flag, and the block flag is passed through
                // unchanged; the data pack is delivered after registration.
                RegisterInputReceivableOnTop(inputReceivable, activateInput, mInputBlocked);
                inputReceivable.OnDataPackReceived(dataPack);
            }

            StartLayerEffect(layer, false, immediately, unstacking);
        }

        /// <summary>
        /// The layer is kept in mRemovedLayers so a later AddLayerOnTop resets its slices. Its
        /// receiver stops getting input at once, before the hide effect ends.
        /// </summary>
        public void RemoveLayer(GameObject layer, bool immediately = false, bool unstacking = false)
        {
            mLayers.Remove(layer);
            mRemovedLayers.Add(layer);

            IInputReceivable inputReceivable = layer.GetComponent<IInputReceivable>();
            if (inputReceivable != null)
            {
                UnregisterInputReceivable(inputReceivable);
            }

            StartLayerEffect(layer, true, immediately, unstacking);
        }

        /// <summary>
        /// Forgets all bookkeeping without deactivating layers or calling OnLayerEffectFinished for
        /// running effects.
        /// </summary>
        public void ClearAllLayers()
        {
            mLayers.Clear();
            mRemovedLayers.Clear();
            mInputReceivables.Clear();
            mLayerEffects.Clear();
            mInputBlocked = false;
        }

        private void StartLayerEffect(GameObject layer, bool removing, bool immediately, bool unstacking)
        {
            // Starting an effect on a layer drops that layer's unfinished effect, whose finish
            // callback then never fires.
            mLayerEffects.RemoveAll(layerEffect => layerEffect.Layer == layer);

            LayerSlice[] slices = layer.GetComponentsInChildren<LayerSlice>(true).NewOrderBy(slice => slice.InsertionOrder).ToArray();
            if (removing)
            {
                slices = slices.Reverse().ToArray();
            }

            // Immediate effects skip slice initialisation and finish below in this call.
            if (!immediately)
            {
                slices.ForEach(slice => slice.Init(removing, unstacking));
            }

            IInputReceivable inputReceivable = layer.GetComponent<IInputReceivable>();
            if (inputReceivable != null)
            {
                inputReceivable.OnLayerEffectStarted(removing);
            }

            // With no slices the effect also finishes right away, without blocking input.
            if (immediately || slices.Length == 0)
            {
                FinishLayerEffect(layer, removing);
            }
            else
            {
                // Input stays blocked until Update finishes the last running effect.
                mInputBlocked = true;
                mLayerEffects.Add(new LayerEffect { Layer = layer, Removing = removing, Slices = slices });
            }
        }

        private void FinishLayerEffect(GameObject layer, bool removing)
        {
            IInputReceivable inputReceivable = layer.GetComponent<IInputReceivable>();
            if (inputReceivable != null)
            {
                inputReceivable.OnLayerEffectFinished(removing);
            }
        }
    }
}
