/*
 * Drives a boss health bar. On Awake it looks for exactly one BaseBoss in the scene, subscribes to
 * its life and presentation events and remembers the bar's starting width. Life changes rescale
 * the bar horizontally, and the end of the second presentation switches the children on. Handlers
 * are removed on destroy.
 */
using peldador.Cydevex.Characters.Bosses;
using peldador.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace peldador.Cydevex.Views
{
    public class BossLifeBar : MonoBehaviour 
    {
        #region Properties

        [SerializeField]
        private GameObject _bar;

        #endregion
        #region Fields

        private BaseBoss mBoss;

        private RectTransform mBarRectTransform;
        private float mMaxBarScale;

        #endregion
        #region Unity Methods

        private void Awake()
        {
            var bosses = GameObject.FindObjectsOfType<BaseBoss>();
            // With no boss or several bosses, nothing is subscribed and the bar never updates.
            if (bosses.Length == 1)
            {
                mBoss = bosses[0];
                mBoss.LifeChanged += HandleBossLifeChanged;
                mBoss.FinishedSecondPresentation += HandleBossFinishedSecondPresentation;

                mBarRectTransform = _bar.GetComponent<RectTransform>();
                // The bar's x scale as set in the editor stands for full life.
                mMaxBarScale = mBarRectTransform.localScale.x;
            }
        }


        private void HandleBossFinishedSecondPresentation(BaseBoss boss)
        {
            // Activates every child returned by GetChildren once the boss's second presentation
            // ends.
            transform.GetChildren().ForEach(child => child.gameObject.SetActive(true));
        }

        private void HandleBossLifeChanged(Characters.Character character)
        {
            // The width is proportional to remaining life. For example, 30 of 120 life with a full
            // scale of 2 gives 0.5.
            mBarRectTransform.localScale = new Vector3(
                (float)mBoss.CurrentLife / mBoss.MaxLife * mMaxBarScale,
                1,
                1
            );
        }

        /// <summary>
        /// mBoss stays null when Awake found no single boss, so unsubscribing is skipped then.
        /// </summary>
        private void OnDestroy()
        {
            if (mBoss != null)
            {
                mBoss.LifeChanged -= HandleBossLifeChanged;
                mBoss.FinishedSecondPresentation -= HandleBossFinishedSecondPresentation;
            }
        }

        #endregion

    }
}
