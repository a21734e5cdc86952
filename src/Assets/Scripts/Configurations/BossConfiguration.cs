/*
 * Base data for bosses: life, camera focus offset, and a dictionary of attack configurations keyed
 * by an attack-type object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Configurations
{
    public abstract class BossConfiguration
    {
        public int Life { get; set; }

        public Vector3 CameraFocusOffset { get; set; }

        public Dictionary<object, AttackConfiguration> AttackConfigurations { get; set; }

        /// <summary>
        /// The dictionary lookup throws if the key is missing, and the cast throws if the stored
        /// entry is a different configuration type.
        /// </summary>
        public TAttackConfigurationType GetAttackConfiguration<TAttackConfigurationType>(object attackType) where TAttackConfigurationType : AttackConfiguration
        {
            return (TAttackConfigurationType)AttackConfigurations[attackType];
        }
    }
}
