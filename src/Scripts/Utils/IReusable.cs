/*
 * Declares a disposable contract with a settable Available flag, Destroy method and Destroyed
 * event.
 */
using System;

namespace peldador.Utils
{
	public interface IReusable: IDisposable
	{
		event EventHandler<EventArgs> Destroyed;		
		bool Available{ get; set; }
		void Destroy();		
	}
}
