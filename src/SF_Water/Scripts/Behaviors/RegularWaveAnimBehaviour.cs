/*
 * Plays Wave on Start; each OnAnimationEnded call draws a random value from 0 to 1 to choose
 * WaveDifferent or Wave next.
 */
using UnityEngine;
using peldador.Utils;

public class RegularWaveAnimBehaviour : AbstractWaveAnimBehaviour {
	private const float DIFFERENT_WAVE_CHANCE = 0.2f;

    protected override string GetWaveAnimationName() 
	{
        return "Wave";
    }

	protected override void OnAnimationEnded() 
	{
		float condition = Random.RandomRange(0f,1f);

		// 0.001 is the tolerance given to Compare; a result of zero or less picks WaveDifferent.
		if (condition.Compare(DIFFERENT_WAVE_CHANCE, 0.001f) <= 0)
		{
			mAnimator.Play("WaveDifferent");
		}
		else
		{
			mAnimator.Play("Wave");
		}
	}
}
