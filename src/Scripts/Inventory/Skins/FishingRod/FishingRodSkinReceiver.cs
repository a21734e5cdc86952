/*
 * Shows the selected fishing rod skin: the idle sprite goes on the indicator renderer, and the
 * attack sprites are stored in LeftSprite and RightSprite for other code to read.
 * InventoryManager.Load must have run first, because GetSkin reads Datasource.
 */
using UnityEngine;

namespace peldador.Cydevex.Inventory.Skins.FishingRod
{
	public class FishingRodSkinReceiver : BaseSkinReceiver<FishingRodSkin>
	{
		[SerializeField]
		private SpriteRenderer _indicatorSpriteRenderer;
		
		public Sprite LeftSprite { get; private set; }
		public Sprite RightSprite { get; private set; }

		protected override FishingRodSkin GetSkin()
		{
			return SkinRetriever.GetFishingRodSkin( InventoryManager.Datasource.SelectedFishingRodSkin );
		}

		protected override void ApplySkin( FishingRodSkin skin )
		{
			_indicatorSpriteRenderer.sprite = skin.IdleSprite;
			
			LeftSprite = skin.AttackingLeftSprite;
			RightSprite = skin.AttackingRightSprite;
		}
	}
}
