/*
 * The two cutscene kinds: intro and final.
 */
namespace peldador.Cydevex
{
	public enum CutsceneType
	{
		Intro,
		Final
	}
}
