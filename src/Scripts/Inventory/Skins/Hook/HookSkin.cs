/*
 * Hook skin asset adding one inspector-set main sprite to BaseSkin's chest sprite.
 */
using UnityEngine;

namespace peldador.Cydevex.Inventory.Skins.Hook
{
	public class HookSkin : BaseSkin
	{
        [SerializeField]
        private Sprite _mainSprite;
        public Sprite MainSprite
        {
            get { return _mainSprite; }
        }
	}
}
