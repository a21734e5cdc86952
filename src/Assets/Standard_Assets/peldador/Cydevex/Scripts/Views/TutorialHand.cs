/*
 * Handles the trail behind the tutorial hand. Awake gives it the lowest 16-bit sorting order, and
 * the two toggles clear old trail points before showing or hiding it.
 */
using System;
using UnityEngine;

namespace peldador.Cydevex.Views
{
    public class TutorialHand : MonoBehaviour
    {
        private TrailRenderer mTrail;

        private void Awake()
        {
            mTrail = GetComponentInChildren<TrailRenderer>();
            mTrail.sortingOrder = Int16.MinValue;
        }

        private void ActivateTrail()
        {
            mTrail.Clear();
            mTrail.gameObject.SetActive(true);
        }

        private void DeactivateTrail()
        {
            mTrail.Clear();
            mTrail.gameObject.SetActive(false);
        }
    }
}
