/*
 * Collects screen positions only in the frame the button at Constants.LEFT_MOUSE_BUTTON_INDEX goes
 * down: every current touch position if touches exist, otherwise the mouse position;
 * GetFirstTouchedLocation returns the first of these or null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
	public static class InputExtensions
	{
		#region GetTouchedLocation

		public static Vector2[] GetTouchedLocations()
		{
			List<Vector2> touchedLocations = new List<Vector2>();

			if (Input.GetMouseButtonDown(Constants.LEFT_MOUSE_BUTTON_INDEX))
			{
				Touch[] touches = Input.touches;
				if (touches.Length > 0)
				{
					touches.ForEach(touch => touchedLocations.Add(touch.position));
				}
				else
				{
					touchedLocations.Add(Input.mousePosition);
				}
			}

			return touchedLocations.ToArray();
		}

		public static Vector2? GetFirstTouchedLocation()
		{
			Vector2[] touchedLocations = GetTouchedLocations();
			
			return (touchedLocations.Length > 0) ? (Vector2?) touchedLocations[0] : null;
		}

		#endregion
	}
}
