/*
 * Default is zero, and the other three options follow as 1, 2 and 3.
 */
namespace peldador.Cydevex
{
	public enum HookSkins
	{
		Default = 0,
		Area,
		Range,
		Speed
	}
}
