/*
 * Mirrors a character piece horizontally to match its facing: East gives a positive X scale, West
 * a negative one, and any other facing leaves the scale as it is.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Characters
{
	public class CompositeAnimatorPiece : BaseCharacterPiece
	{
		#region Main Methods

		protected override void OnDirectionSet(Direction direction)
		{
			Direction directionToFace = direction.GetDirectionToFace ();

			if (directionToFace == Direction.East || directionToFace == Direction.West)
			{
				float factor = directionToFace == Direction.East ? 1f : -1f;
				// Taking Abs before applying the sign means repeated calls give the same result,
				// e.g. X = -2 facing East becomes 2, not -2.
				transform.localScale = new Vector3 (Mathf.Abs (transform.localScale.x) * factor, transform.localScale.y, transform.localScale.z);
			}
		}

		#endregion
	}
}
