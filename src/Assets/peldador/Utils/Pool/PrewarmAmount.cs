/*
 * One shared integer constant, LongPeriodInArea, for sizing pool prewarms.
 */
namespace peldador.Utils
{
    public static class PrewarmAmount
    {
        public const int LongPeriodInArea = 10;
    }
}
