/*
 * Declares four small movement contracts: a destination that is updated with a time value, a
 * current position, a time value and an absolute velocity.
 */
using UnityEngine;

namespace peldador.Cydevex.VelocityProviders
{
	public interface IMoveToProvider
	{
		void Update(float time);
		Vector3 DestinationPosition{ get;}
	}
	
	public interface ICurrentPositionProvider
	{
		Vector3 CurrentPosition{ get;}
	}
	
	public interface ITimeStoppableVelocityProvider
	{
		float Time{ get;}
	}
	
	public interface IVelocityProvider
	{
		float AbsoluteVelocity{ get;}
	}
}
