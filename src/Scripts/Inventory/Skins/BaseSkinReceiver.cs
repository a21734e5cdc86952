/*
 * Base component that applies a skin as soon as it awakes and again whenever InventoryManager
 * raises EquipChanged. Subclasses choose which skin to use and how to show it. Overrides of Awake
 * or OnDestroy must call base so that subscribing and unsubscribing stay paired.
 */
using UnityEngine;

namespace peldador.Cydevex.Inventory.Skins
{
    public abstract class BaseSkinReceiver<T> : MonoBehaviour
                                                where T : BaseSkin
    {
        protected abstract T GetSkin();
        protected abstract void ApplySkin( T skin );
        
        protected virtual void Awake()
        {
            InventoryManager.EquipChanged += OnInventoryManagerEquipChanged;
            ApplyCorrectSkin();
        }

        protected virtual void OnDestroy()
        {
            InventoryManager.EquipChanged -= OnInventoryManagerEquipChanged;
        }

        private void OnInventoryManagerEquipChanged()
        {
            ApplyCorrectSkin();
        }
        
        public void ApplyCorrectSkin()
        {
            ApplySkin( GetSkin() );
        }
    }
}
