/*
 * An empty MonoBehaviour type with no members of its own.
 */
using UnityEngine;

namespace peldador.Cydevex
{
	public class CancelCombatHitParticle : MonoBehaviour
	{
	}
}
