/*
 * Serialized asset implementing IInventoryDatasource that keeps the three selected skins in
 * inspector-editable fields rather than in saved data; the selection properties read and write
 * those fields directly.
 */
using UnityEngine;

namespace peldador.Cydevex.Inventory
{
	public class DummyInventory : ScriptableObject, IInventoryDatasource
	{
		private static DummyInventory _sInstance = null;
		
		[SerializeField]
		private MainCharacterSkins _currentMainCharacterSkin;
		[SerializeField]
		private HookSkins _currentHookSkin;
		[SerializeField]
		private FishingRodSkins _currentFishingRodSkin;
	
		public static DummyInventory Instance
		{
			get
			{
				// Loaded lazily from a Resources asset named "DummyInventory"; if no such asset
				// exists, Resources.Load returns null and the load is tried again on the next
				// access.
				if ( _sInstance == null )
				{
					_sInstance = Resources.Load<DummyInventory>( typeof( DummyInventory ).Name );
				}
				
				return _sInstance;
			}
		}
		
		public MainCharacterSkins SelectedMainCharacterSkin
		{
			get { return _currentMainCharacterSkin; }
			set { _currentMainCharacterSkin = value; }
		}
		
		public HookSkins SelectedHookSkin
		{
			get { return _currentHookSkin; }
			set { _currentHookSkin = value; }
		}
		
		public FishingRodSkins SelectedFishingRodSkin
		{
			get { return _currentFishingRodSkin; }
			set { _currentFishingRodSkin = value; }
		}
	}
}
