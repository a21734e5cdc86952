/*
 * Plays the Animator state whose name is the chosen enum value's text, so each value needs a state
 * with exactly that name.
 */
namespace peldador.Cydevex.Characters.Bosses
{
    using UnityEngine;

    public class CydevexShadow : MonoBehaviour
    {
        public enum Animations
        {
            Idle,
            Fall,
            Rising
        }

        public void PlayAnimation(Animations animation)
        {
            GetComponent<Animator>().Play(animation.ToString());
        }
    }
}
