/*
 * Fishing rod skin asset that adds an idle sprite and attacking-left and attacking-right sprites,
 * all set in the inspector, to BaseSkin's chest sprite.
 */
using UnityEngine;

namespace peldador.Cydevex.Inventory.Skins.FishingRod
{
    public class FishingRodSkin : BaseSkin 
    {
		[SerializeField]
		private Sprite _attackingLeftSprite;
        public Sprite AttackingLeftSprite 
        {
            get { return _attackingLeftSprite; }
        }
        
		[SerializeField]
		private Sprite _attackingRightSprite;
        public Sprite AttackingRightSprite 
        {
            get { return _attackingRightSprite; }
        }
        
		[SerializeField]
		private Sprite _idleSprite;
		public Sprite IdleSprite
		{
			get { return _idleSprite; }
		}
    }
}
