/*
 * Opens a review intent and reports whether a review is in progress.
 */
using UnityEngine;

namespace peldador.Utils.Review
{
	public interface IReviewMethod
	{
		void OpenIntent();
		bool IsMakingReview{ get; }
	}
}
