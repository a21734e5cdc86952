/*
 * Remaps an AnimationCurve so that both time and value run from 0 to 1. Initialize records the
 * first and last keyframes' time and value. GetSpace then maps a 0–1 time onto the curve's own
 * time range, evaluates the curve there, and rescales the result against the span from the first
 * key's value to the last key's value. Initialize must run before GetSpace, because the offsets
 * and spans stay zero until it does.
 */
using UnityEngine;
 
[System.Serializable]
public class CustomCurve {
    [SerializeField]
    private AnimationCurve _curve;
 
    private float mFirstUnormalizedTime;
    private float mTimeDifference;
    private float mFirstUnormalizedSpace;
    private float mSpaceDifference;
    private bool mInitialized;
 
    public void Initialize() {
        // Needs at least one key, or indexing keys[0] throws. Example: with keys at times 2 and 6,
        // the time span is 4, so a normalized time of 0.5 maps to time 4.
        mFirstUnormalizedTime = _curve.keys[0].time;
        var lastTime = _curve.keys[_curve.length - 1].time;
        mTimeDifference = lastTime - mFirstUnormalizedTime;
 
        mFirstUnormalizedSpace = _curve.keys[0].value;
        var lastSpace = _curve.keys[_curve.length - 1].value;
        mSpaceDifference = lastSpace - mFirstUnormalizedSpace;
 
        mInitialized = true;
    }
 
    #region if not initialized
    /// <summary>
    /// Returns false as soon as any key's value is lower than the value of the key before it. A
    /// curve with zero or one key counts as ascending.
    /// </summary>
    private bool IsCurveAlwaysAscending() {
        for (int i = 1; i < _curve.keys.Length; i++) {
            Keyframe k1 = _curve.keys[i - 1];
            Keyframe k2 = _curve.keys[i];
            if (k1.value > k2.value)
                return false;
        }
 
        return true;
    }
    #endregion
 
    private float GetUnormalizedTime(float normalizedTime) {
        return mFirstUnormalizedTime + normalizedTime * mTimeDifference;
    }
 
    private float GetNormalizedSpace(float unormalizedSpace) {
        // If the first and last key values are equal, the span is 0 and the division gives
        // infinity or NaN. Curve values outside the first-to-last range give results below 0 or
        // above 1.
        return (unormalizedSpace - mFirstUnormalizedSpace) / mSpaceDifference;
    }
 
    public float GetSpace(float normalizedTime) {
        var unnormalizedTime = GetUnormalizedTime(normalizedTime);
        var unormalizedSpace = _curve.Evaluate(unnormalizedTime);
        var normalizedSpace = GetNormalizedSpace(unormalizedSpace);
        return normalizedSpace;
    }
}
