/*
 * Plays the dot-appear sound when Path starts this dot's scale animation.
 */
using UnityEngine;

namespace peldador.Cydevex.Views.LevelSelect
{
    public class PathDot : MonoBehaviour
    {
        public void OnScalingAnimationBegan()
        {
            SoundManager.PlayLevelSelectPathDotAppear();
        }
    }
}
