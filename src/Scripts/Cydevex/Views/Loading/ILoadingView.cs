/*
 * Lets callers close a loading view and reach its GameObject.
 */
using UnityEngine;

namespace peldador.Cydevex.Views.Loading
{
	public interface ILoadingView
	{
		void Close();
		GameObject GameObject{ get;}
	}
}
