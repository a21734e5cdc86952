/*
 * Defines what a hook can attach to and pull. It covers the attach check, callbacks when pulling
 * begins and ends, stunning, reparenting, camera bounds and points along the path.
 */
using UnityEngine;
using WeaponsHook = peldador.Cydevex.Weapons.Hook;

namespace peldador.Cydevex.HookPullable
{
	public interface IHookPullable
	{
		bool CanAttach(WeaponsHook hook);
		Collider GetParticleCollider();
		void OnBeganPulling();
		void OnEndedPulling(float stunDuration);
		Transform GetHookPullableTransform();
		Transform GetHookPullableParent();
		void SetHookPullableParent(Transform parent);
		void TryStunBecauseCouldNotPull(float stunDuration);
		Bounds GetCameraBounds();
		/// <summary>
		/// Reports success as the return value and passes the collider back through the ref
		/// argument.
		/// </summary>
		bool TryGetPullTestCollider(ref Collider collider);
		Vector3[] IntermediatePositions{get;}
		void ArrivedOnIntermediatePosition(int index);
	}
}
