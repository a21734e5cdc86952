/*
 * Declares an interface with no members in the dependency-injection namespace.
 */
namespace peldador.Utils.DependencyInjection
{
	public interface IEvents
	{
	}
}
