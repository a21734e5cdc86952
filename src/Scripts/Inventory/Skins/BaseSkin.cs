/*
 * Abstract asset base for skins, exposing a serialized chest sprite read-only.
 */
using UnityEngine;

namespace peldador.Cydevex.Inventory.Skins
{
	public abstract class BaseSkin : ScriptableObject
	{
		[SerializeField]
		private Sprite _chestSprite;
		public Sprite ChestSprite
		{
			get { return _chestSprite; }
		}
	}
}
