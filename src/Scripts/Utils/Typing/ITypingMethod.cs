/*
 * Types either a single character or a whole string.
 */
namespace peldador.Utils.Typing
{
	public interface ITypingMethod
	{
		void Type(char charToType);
		void TypeAllString(string stringToType);
	}
}
