/*
 * Defines a state that runs with its owner passed in on each call.
 */
namespace peldador.Utils.StateMachine
{
	public interface IState<TOwner>
	{
		void Run(TOwner owner);
	}
}
