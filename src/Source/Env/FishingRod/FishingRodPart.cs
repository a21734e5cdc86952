/*
 * Base for rod parts that report through Finished when they end and whether they ended canceled.
 */
using UnityEngine;

namespace peldador.Cydevex.Weapons
{
	public abstract class FishingRodPart : MonoBehaviour
	{
		public delegate void FishingRodPartFinishHandler(FishingRodPart slasher, bool canceled);

		public event FishingRodPartFinishHandler Finished;

		protected virtual void Finish(bool canceled)
		{
			Finished(this, canceled);
		}
	}
}
