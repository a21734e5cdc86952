/*
 * Keeps one static table from trap type to its TrapConfiguration and hands out the entry for a
 * given type, cast to the requested configuration class. Trap.Damage reads it using the trap's
 * runtime type.
 */
using System;
using System.Collections.Generic;
using peldador.Cydevex.Configurations;
using peldador.Cydevex.Traps;
using UnityEngine;

namespace peldador.Cydevex
{
    public class TrapsConfigurations : MonoBehaviour
    {
        /// <summary>
        /// Each of the seven listed trap types has the same Damage of 1, so changing one trap's
        /// damage means editing only its own entry.
        /// </summary>
        private static readonly Dictionary<Type, TrapConfiguration> _sConfigurations = new Dictionary<Type, TrapConfiguration>()
        {
            { typeof(TimedSpikedTrap), new TrapConfiguration { Damage = 1 } },
            { typeof(SensitiveSpikedTrap), new TrapConfiguration { Damage = 1 } },
            { typeof(SpikeProjectile), new TrapConfiguration { Damage = 1 } },
            { typeof(FireballTrapProjectile), new TrapConfiguration { Damage = 1 } },
            { typeof(CydevexSpikedTrap), new TrapConfiguration { Damage = 1 } },
            { typeof(RotatoryTrap), new TrapConfiguration { Damage = 1 } },
            { typeof(MovingSpikedBlock), new TrapConfiguration { Damage = 1 } },
        };

        public static T GetTrapConfiguration<T>(Type trap) where T : TrapConfiguration
        {
            // An unlisted type throws KeyNotFoundException, and an entry that is not a T throws
            // InvalidCastException.
            return (T)_sConfigurations[trap];
        }
    }
}
