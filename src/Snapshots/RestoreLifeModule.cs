using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex.Configurations;
using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents a snapshot module restoring an enemy life.
    /// </summary>
    public class RestoreLifeModule : ISnapshotModule
    {
        private BaseEnemy mCharacter;

        public RestoreLifeModule(BaseEnemy character)
        {
            mCharacter = character;
        }

        public void Recover()
        {
            // The configuration is looked up by the enemy's runtime type, so each subclass is
            // restored to its own configured life.
            mCharacter.CurrentLife = CharactersConfigurations.GetCharacterConfiguration<EnemyConfiguration>(mCharacter.GetType()).Life;
        }
    }
}
