/*
 * Provides one layer that is filled on demand. Awake creates a child holding a LayerSlice, and
 * objects added later are reparented under it, optionally with touch-down and touch-up callbacks
 * registered by the object's name. Create builds a new GameObject with an orthographic camera and
 * attaches this component.
 */
using System;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    /// <summary>
    /// Input receivable for dinamic layers. Unique layer that can accept new objects on demand.
    /// </summary>
    public class DynamicInputReceivable : IInputReceivable
    {
        public DynamicInputReceivable() { }

        LayerSlice _mUniqueLayer;
        public LayerSlice UniqueLayer
        {
            get { return _mUniqueLayer; }
        }

        /// <summary>
        /// Places the child at this object's origin with InsertionOrder 1; UniqueLayer stays null
        /// until this runs.
        /// </summary>
        void Awake()
        {
            GameObject gameObj = new GameObject("UniqueLayer");
            gameObj.transform.parent = this.transform;
            gameObj.transform.localPosition = Vector3.zero;
            _mUniqueLayer = gameObj.AddComponent<LayerSlice>();
            _mUniqueLayer.InsertionOrder = 1;
        }

        public override void OnStart()
        {
        }

        /// <summary>
        /// The object's name is the key passed to RegisterButtonAction, and RemoveClickableObject
        /// passes the same name to unregister.
        /// </summary>
        public void AddClickableObject(GameObject clickableObject, Action<GameObject> onTouchDown, Action<GameObject> onTouchUp)
        {
            AddObject(clickableObject.gameObject);
            RegisterButtonAction(clickableObject.name, onTouchDown, onTouchUp);
        }

        public void AddObject(GameObject gameObject)
        {
            gameObject.transform.parent = UniqueLayer.transform;
        }

        /// <summary>
        /// Only unregisters the callbacks; the object stays parented under the layer.
        /// </summary>
        public void RemoveClickableObject(GameObject clickableObject)
        {
            UnregisterButtonAction(clickableObject.name);
        }

        /// <summary>
        /// layerName defaults to the class name; the camera size comes from
        /// LayerManager.RequiredOrtographicSize.
        /// </summary>
        public static DynamicInputReceivable Create(string layerName = null)
        {
            if (layerName == null)
            {
                layerName = typeof(DynamicInputReceivable).Name;
            }

            GameObject dynamicInputReceivableGO = new GameObject(layerName);
            
            Camera cam = dynamicInputReceivableGO.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = LayerManager.RequiredOrtographicSize;
            DynamicInputReceivable dynamicInputReceivable = dynamicInputReceivableGO.AddComponent<DynamicInputReceivable>();

            return dynamicInputReceivable;
        }
    }
}
