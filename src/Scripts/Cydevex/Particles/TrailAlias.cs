/*
 * Names the trail effects, from the spike trails to a fireball trail.
 */
using UnityEngine;

namespace peldador.Cydevex.Particles
{
	public enum TrailAlias
	{
		SpikeTrail,
		PowerBlowfishSpikeTrail,
		BlowfishBossSpikeTrail,
		FIreballTrail
	}
}
