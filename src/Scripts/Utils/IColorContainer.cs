/*
 * Exposes one read-write Unity Color property.
 */
using UnityEngine;

namespace peldador.Utils
{
	public interface IColorContainer
	{
		Color Color{get;set;}	
	}
}
