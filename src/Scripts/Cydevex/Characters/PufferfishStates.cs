/*
 * Extends EnemyStates with two more state names, Inflating and Emptying, as string constants.
 */
using UnityEngine;

namespace peldador.Cydevex.Characters
{
    public class PufferfishStates : EnemyStates
    {
        #region Public attributes

        public const string INFLATING = "Inflating";
        public const string EMPTYING = "Emptying";

        #endregion
    }
}
