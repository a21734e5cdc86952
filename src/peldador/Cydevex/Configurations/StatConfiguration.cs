/*
 * Wraps a delegate that edits a StatChanger. ChangeStats runs that delegate on whichever
 * StatChanger it is passed.
 */
namespace peldador.Cydevex.Configurations
{
    public class StatConfiguration
    {
        private readonly StatConfigurationHandler mStatConfigurationHandler;

        public delegate void StatConfigurationHandler(StatChanger statChanger);

        public StatConfiguration(StatConfigurationHandler statConfigurationHandler)
        {
            mStatConfigurationHandler = statConfigurationHandler;
        }

        public void ChangeStats(StatChanger statChanger)
        {
            // If the constructor was given a null handler, this call throws a
            // NullReferenceException.
            mStatConfigurationHandler(statChanger);
        }
    }
}
