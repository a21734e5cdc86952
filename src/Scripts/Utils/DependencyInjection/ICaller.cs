/*
 * Lets an object hold a settable listener whose type must implement IEvents.
 */
namespace peldador.Utils.DependencyInjection
{
	public interface ICaller<T> where T: IEvents
	{
		T Listener { get;set;}
	}
}
