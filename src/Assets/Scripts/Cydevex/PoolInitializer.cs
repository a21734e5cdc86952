/*
 * Builds every pool at startup: the PoolManager database pools first, then the particle and trail
 * pools. Run it before anything pops from them.
 */
using peldador.Cydevex.Particles;
using peldador.Utils;

namespace peldador.Cydevex
{
	public static class PoolInitializer
	{
        public static void Initialize()
        {
            PoolManager.Instance.CreatePoolsUsingDatabase();
            ParticleRetriever.CreatePools();
        }
	}
}
