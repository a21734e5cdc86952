/*
 * Pausable group that covers every active component in the loaded scenes, created on its own
 * GameObject that survives scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.Pause
{
    public class OverallPausableBehaviourGroup : BasePausableBehaviourGroup
    {
        protected override IEnumerable<Component> SearchComponentsToPause()
        {
            // Candidates include components of every kind; those outside the built-in categories
            // reach the plugins.
            return FindObjectsOfType<Component>();
        }

        public static OverallPausableBehaviourGroup Create()
        {
            var go = new GameObject(typeof(OverallPausableBehaviourGroup).Name);
            UnityEngine.Object.DontDestroyOnLoad(go);
            return go.AddComponent<OverallPausableBehaviourGroup>();
        }
    }
}
