/*
 * Builds menus from pooled prefabs. Each menu type is registered with a resource path. Create pops
 * a pooled element for that path and returns its menu component, and Destroy hands the element
 * back through its finished action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
	public class PoolMenuFabric : IMenuFabric
	{
		Dictionary<Type, string> mPaths = new Dictionary<Type, string>();

		public void RegisterPrefabForMenu<T>(string path, bool createPool = true) where T : BaseMenuBehaviour
		{
			Type type = typeof(T);

			if (createPool)
			{
				PoolManager.Instance.CreatePool(path, 1);
			}

			// A type can be registered only once, since a second Add throws. Create on an
			// unregistered type throws KeyNotFoundException.
			mPaths.Add(type, path);
		}

		// Create object using the pool
		public T Create<T>() where T : BaseMenuBehaviour
		{
			Type type = typeof(T);
			PoolElement pooledMenu = PoolManager.Instance.Pop<PoolElement>(mPaths[type]);
			pooledMenu.PoolElementActionFinished += poolElement_PoolElementActionFinished;

			var menu = pooledMenu.GetComponent<T>();
			return menu;
		}


		void poolElement_PoolElementActionFinished(PoolElement element)
		{
			// The handler removes itself, so a popped element keeps this subscription only until
			// it reports finishing.
			element.PoolElementActionFinished -= poolElement_PoolElementActionFinished;
		}

		// Destroy object using the pool
		public void Destroy(BaseMenuBehaviour menu)
		{
			//colocar no pool
			PoolElement poolElement = menu.GetComponent<PoolElement>();
			poolElement.OnPoolElementActionFinished();
		}
	}
}
