/*
 * Extends EnemyStates with two more state names, Shielding and Unshielding, as string constants.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters
{
    public class RangedShieldedStates : EnemyStates
    {
        #region Public attributes

        public const string SHIELDING = "Shielding";
        public const string UNSHIELDING = "Unshielding";

        #endregion
    }
}
