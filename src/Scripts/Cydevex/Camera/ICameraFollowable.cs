/*
 * Describes what a camera reads from a followed object: its position, its offset values and an
 * optional follow time.
 */
using UnityEngine;

namespace peldador.Cydevex.CameraManagement
{
	public interface ICameraFollowable
	{
		Vector3 Position { get; }
		Vector3 NormalizedOffset { get; }
		float OffsetVelocity { get; }
		float Offset { get; }
		/// <summary>
		/// This is nullable, so an implementer can give no follow time at all.
		/// </summary>
		float? FollowTime { get; }
	}
}
