/*
 * Combines scale and text access with a settable character limit and estimated bounds for a
 * string.
 */
using UnityEngine;

namespace peldador.Utils
{
	public interface ITextMesh: IScaleContainer,ITextContainer
	{
		Bounds GetEstimatedMeshBoundsForString(string text);
		int MaxChars { 
			set;
			get;
		}
	}
}
