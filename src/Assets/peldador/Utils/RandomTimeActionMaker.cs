/*
 * On Start, schedules DoActionDelegate with GameTimeScheduler after a random delay between 0 and
 * _maximumDelayTime, and on destruction removes every scheduled entry of that delegate.
 */
using UnityEngine;

using System;

namespace peldador.Utils
{
    public class RandomTimeActionMaker : MonoBehaviour
    {
        #region members

        [SerializeField] private float _maximumDelayTime = 1f;

        #endregion

        #region properties

        public Action DoActionDelegate { get; set; }

        #endregion

        #region MonoBehaviour methods

        // Use this for initialization
        private void Start()
        {
            // The delegate is read here, so it must be assigned before Start runs.
            var randomExplodeDelay = UnityEngine.Random.Range(0f, _maximumDelayTime);

            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, DoActionDelegate, 1u, randomExplodeDelay);
        }

        private void OnDestroy()
        {
            GameTimeScheduler.RemoveAll(DoActionDelegate);
        }

        #endregion   
    }
}
