/*
 * Declares one parameterless Run method for an update step.
 */
namespace peldador.Utils.UpdateSystem
{
	public interface IUpdate
	{
		void Run();
	}
}
