/*
 * Supplies the group's pause targets as every component on this GameObject and its active
 * children, since GetComponentsInChildren without arguments leaves out inactive ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.Pause
{
    public class PausableBehaviourGroup : BasePausableBehaviourGroup
    {
        #region Overrides of BasePausableBehaviourGroup

        protected override IEnumerable<Component> SearchComponentsToPause()
        {
            var components = GetComponentsInChildren<Component>();
            return components;
        }

        #endregion
    }
}
