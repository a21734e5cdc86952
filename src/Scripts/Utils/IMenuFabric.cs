/*
 * Creates menus of a requested BaseMenuBehaviour subtype and destroys them.
 */
using UnityEngine;

namespace peldador.Utils
{
	public interface IMenuFabric
	{
	    T Create<T>() where T : BaseMenuBehaviour;
		void Destroy(BaseMenuBehaviour menu);
	}
}
