/*
 * Mirrors a character piece horizontally by the sign of its x scale when it faces east or west:
 * west gives positive, east negative, and north or south leave the scale unchanged.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters
{
	public class InverseCompositeAnimatorPiece : BaseCharacterPiece
	{
		protected override void OnDirectionSet(Direction direction)
		{
			Direction directionToFace = direction.GetDirectionToFace();
			if (directionToFace == Direction.East || directionToFace == Direction.West)
			{
				float num = (float)((directionToFace != Direction.East) ? 1 : (-1));
				base.transform.localScale = new Vector3(Mathf.Abs(base.transform.localScale.x) * num, base.transform.localScale.y, base.transform.localScale.z);
			}
		}
	}
}
