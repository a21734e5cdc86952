/*
 * Exposes one read-write Vector3 scale property.
 */
using UnityEngine;

namespace peldador.Utils
{
	public interface IScaleContainer
	{
		Vector3 Scale{get;set;}	
	}
}
