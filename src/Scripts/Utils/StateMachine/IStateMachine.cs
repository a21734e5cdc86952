/*
 * Registers states under object keys with a priority flag, switches the running state and accepts
 * completion notices by key.
 */
namespace peldador.Utils.StateMachine
{
	public interface IStateMachine<TOwner>
	{
		void AddState(object key, bool isPrioritary, IState<TOwner> state);
		object RunningStateKey{get;}
		void SetState(object key);
		void NotifyCompletion(object key);
	}
}
