/*
 * Holds one shared settings instance whose public MuteMusic flag any code may read or set.
 */
namespace peldador.Cydevex
{
	public class GameConfigurations
	{
		private static readonly GameConfigurations sInstance = new GameConfigurations();

		public static GameConfigurations Instance
		{
			get { return sInstance; }
		}

		public bool MuteMusic;
	}
}
