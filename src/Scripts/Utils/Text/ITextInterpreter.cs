/*
 * Accepts text through Begin, reports a size and returns fragments to write.
 */
namespace peldador.Utils.Text
{
	public interface ITextInterpreter
	{
		void Begin(string text);
		int GetTextSize();
		string GetNextFragmentToWrite();
	}
}
