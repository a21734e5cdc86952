using peldador.Cydevex.Characters.Enemies;
using System;
using UnityEngine;

namespace peldador.Cydevex.Snapshots
{
    /// <summary>
    /// This class represents a snapshot module restoring life using a customize logic.
    /// </summary>
    public class CustomRestoreLifeModule : ISnapshotModule
    {
        private BaseEnemy mCharacter;
        private Func<int> mLifeRetriever;

        public CustomRestoreLifeModule(BaseEnemy enemy, Func<int> lifeRetriever)
        {
            mCharacter = enemy;
            mLifeRetriever = lifeRetriever;
        }

        public void Recover()
        {
            // The retriever runs at Recover time, so the restored life is whatever it returns at
            // that moment.
            mCharacter.CurrentLife = mLifeRetriever();
        }
    }
}
