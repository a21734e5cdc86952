/*
 * Abstract base for traps. Damage is looked up in TrapsConfigurations by the trap's concrete type.
 * HurtCharacter sends a hit to the character and counts enemy deaths toward an achievement.
 */
using peldador.Cydevex.Configurations;
using UnityEngine;

namespace peldador.Cydevex.Traps
{
    public abstract class Trap : MonoBehaviour
    {
        #region Properties

        public abstract Vector3 AnchorPoint { get; }

        /// <summary>
        /// GetType() returns the concrete subclass, so every trap subclass needs its own entry in
        /// the table, or reading Damage throws.
        /// </summary>
        public int Damage
        {
            get
            {
                var configuration = TrapsConfigurations.GetTrapConfiguration<TrapConfiguration>(GetType());
                return configuration.Damage;
            }
        }

        #endregion

        #region Final Methods

        protected void HurtCharacter(Characters.Character character, Collider referenceCollider)
        {
            character.OnTrapHit(this, referenceCollider);

            // Counts only enemies that are dead after this hit. The saved count stops at 30, and
            // the achievement is reported once, on the hit that takes it from 29 to 30.
            if (character is Characters.Enemies.BaseEnemy && character.IsDead)
            {
                var kills = SaveManager.GetNumberOfTrapKills();
                if (kills < 30)
                {
                    kills++;
                    SaveManager.SetNumberOfTrapKills(kills);
                    if (kills >= 30)
                    {
                        GamingSocialNetwork.SocialNetwork.ReportAchievement(GamingSocialNetwork.Achievements.Achievement20);
                    }
                }
            }
        }

        #endregion
    }
}
