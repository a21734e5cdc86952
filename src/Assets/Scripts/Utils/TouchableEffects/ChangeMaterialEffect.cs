/*
 * Swaps renderers to a shared material while touched, and restores stored copies of their
 * materials when the touch ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace peldador.Utils.LayerSystem
{
    public class ChangeMaterialEffect : ITouchableEffects
    {
        [SerializeField]
        private Material _newMaterial;

        [SerializeField]
        private bool _applyInChildrens;

        private Renderer[] mRenderers;
        private Dictionary<Renderer, Material> mOriginalMaterial = new Dictionary<Renderer, Material>();

        private void Awake()
        {
            // With the flag set, renderers come from this object and all its active descendants;
            // otherwise only this object's own Renderer is used.
            if (_applyInChildrens)
            {
                mRenderers = GetComponentsInChildren<Renderer>();
            }
            else
            {
                var renderer = GetComponent<Renderer>();
                mRenderers = new[] { renderer };
            }

            foreach (var item in mRenderers)
            {
                // Restoring assigns this copy made in Awake, not the instance that was on the
                // renderer before the touch.
                mOriginalMaterial[item] = new Material(item.material); 
            }
        }

        public override void OnTouchBegan()
        {
            foreach (var item in mRenderers)
            {
                item.material = _newMaterial;
            }
        }

        public override void OnTouchEnded()
        {

            foreach (var item in mRenderers)
            {
                item.material = mOriginalMaterial[item];
            }
        }
    }
}
