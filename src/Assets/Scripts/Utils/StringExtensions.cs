/*
 * Joins the given strings into one string, with a newline between each.
 */
namespace peldador.Utils
{
    public static class StringExtensions
    {
        public static string ConcatenateWithLineBreaks(params string[] texts)
        {
            return string.Join("\n", texts);
        }
    }
}
