/*
 * Holds the active inventory datasource and, on each load or save, rebuilds stats from the
 * selected outfit and hook skins before notifying listeners through EquipChanged. Load must run
 * before SaveChanges, because the stats are read from Datasource.
 */
using peldador.Cydevex.Configurations;
using System;

namespace peldador.Cydevex.Inventory
{
	public static class InventoryManager
	{
		private static IInventoryDatasource _mDatasource = null;
	
		public static IInventoryDatasource Datasource
		{
			get { return _mDatasource; }
			private set { _mDatasource = value; }
		}

		public static event Action EquipChanged;

		public static void Load( IInventoryDatasource datasource )
		{
			Datasource = datasource;
            SaveChanges();
		}
		
		public static void SaveChanges()
		{
			ChangeStats();
			InvokeEquipChangedEvent();
		}
		
		private static void ChangeStats()
		{
			// Reset comes first so that each save starts from a fresh StatChanger before the
			// outfit and hook configurations change it.
			StatChanger.Reset();
			StatChanger statChanger = StatChanger.Instance;
			ItemsConfigurations.GetStatConfiguration( Datasource.SelectedMainCharacterSkin ).ChangeStats( statChanger );
			ItemsConfigurations.GetStatConfiguration( Datasource.SelectedHookSkin ).ChangeStats( statChanger );
		}

		private static void InvokeEquipChangedEvent()
		{
			if ( EquipChanged != null )
			{
				EquipChanged();
			}
		}
	}
}
