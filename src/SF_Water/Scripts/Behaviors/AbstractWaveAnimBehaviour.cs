/*
 * On Start, plays the subclass's state on layer 0 at a random normalized time; OnAnimationEnded is
 * an overridable hook.
 */
using UnityEngine;

public abstract class AbstractWaveAnimBehaviour : MonoBehaviour {

	protected Animator mAnimator;

	void Start() {
		mAnimator = GetComponent<Animator>();
		mAnimator.Play(GetWaveAnimationName(), 0, Random.Range(0f,1f));
	}

	protected abstract string GetWaveAnimationName();

	protected virtual void OnAnimationEnded() {
		// NO OPERATION
	}
}
