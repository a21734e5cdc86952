/*
 * Gets the current and updated versions, both of a comparable type, and sets the version.
 */
namespace peldador.Utils.UpdateSystem
{
	public interface IVersionFetcher<TVersion> where TVersion: System.IComparable
	{
		TVersion GetActualVersion();
		TVersion GetUpdatedVersion ();
		void SetVersion(TVersion version);
	}
}
