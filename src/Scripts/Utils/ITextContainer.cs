/*
 * Exposes one read-write string Text property.
 */
namespace peldador.Utils
{
	public interface ITextContainer
	{
		string Text{get;set;}
	}
}
