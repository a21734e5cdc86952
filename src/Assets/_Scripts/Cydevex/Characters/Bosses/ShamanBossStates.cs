/*
 * Adds the walking-around and multiplying state names to the enemy states.
 */
using System;

namespace peldador.Cydevex.Characters.Bosses
{
    public class ShamanBossStates : EnemyStates
    {
        public const String WALKING_AROUND = "WalkingAround";
        public const String MULTIPLYING = "Multiplying";
    }
}
