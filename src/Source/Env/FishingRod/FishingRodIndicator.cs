/*
 * Places the indicator sprite on a 15 by 10 ellipse around the owner at the pointing angle. It
 * mirrors the sprite for angles on the left half and tilts it by a fixed angle whose size depends
 * on whether aiming is on.
 */
using UnityEngine;
using UnityEngine.UI;
using peldador.Utils;

namespace peldador.Cydevex.Weapons
{
	/// <summary>
	/// Visual and holder of the fishing target direction, pointing where the player will throw or is throwing the fishing rod.
	/// </summary>
	public class FishingRodIndicator : MonoBehaviour
	{
		#region Constants
		private const float RIGHT_ANGLE_IN_DEGREES = 25f;
		private const float LEFT_ANGLE_IN_DEGREES = -25f;
		private const float RIGHT_ANGLE_WHEN_AIMING_IN_DEGREES = 45f;
		private const float LEFT_ANGLE_WHEN_AIMING_IN_DEGREES = -45f;
		#endregion

		#region Fields
		private SpriteRenderer mSpriteRenderer;

		private bool mIsAiming;

		private float _mPointingAngleInRadians;
		#endregion

		#region Properties
		private static readonly Vector3 ELIPTIC_PATH_INSIDE_PLAYER = new Vector3(15f, 0f, 10f);

		public float PointingAngleInRadians
		{
			set
			{
				_mPointingAngleInRadians = value;

				float angleInRadians = value.NormalizeAngleInRadians();

				Vector3 normalizedDirection = VectorExtensions.Build3DDirection(value);
				// The direction's x and z are scaled by 15 and 10, and local y is kept.
				transform.localPosition = new Vector3(normalizedDirection.x * ELIPTIC_PATH_INSIDE_PLAYER.x, transform.localPosition.y, normalizedDirection.z * ELIPTIC_PATH_INSIDE_PLAYER.z);

				// The left half runs from above 90° up to and including 270°, after normalizing.
				if (angleInRadians > (Mathf.PI / 2) && angleInRadians <= (Mathf.PI * 3 / 2))
				{
					mSpriteRenderer.flipX = true;
				}
				else
				{
					mSpriteRenderer.flipX = false;
				}

				float leftAngle;
				if (angleInRadians > (Mathf.PI / 2) && angleInRadians <= (Mathf.PI * 3 / 2))
				{
					// The tilt is ±25°, or ±45° while aiming, and negative on the left.
					leftAngle = mIsAiming ? LEFT_ANGLE_WHEN_AIMING_IN_DEGREES : LEFT_ANGLE_IN_DEGREES;
				}
				else
				{
					leftAngle = mIsAiming ? RIGHT_ANGLE_WHEN_AIMING_IN_DEGREES : RIGHT_ANGLE_IN_DEGREES;
				}

				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, leftAngle);
			}

			get
			{
				return _mPointingAngleInRadians;
			}
		}
		#endregion

		#region Methods
		public void StartAiming()
		{
			// Only sets the flag; the tilt changes the next time the angle is assigned.
			mIsAiming = true;
		}

		public void EndAiming()
		{
			mIsAiming = false;
		}

		private void Awake()
		{
			mSpriteRenderer = GetComponent<SpriteRenderer>();
		}
		#endregion
	}
}
