using UnityEngine;

namespace peldador.Utils
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleSystemEvents : MonoBehaviour
    {
        // Delegate for events.
        public delegate void ParticleSystemHandler(ParticleSystem particleSystem);

        // OnStartPlaying is activated when the ParticleSystem starts playing.
        public event ParticleSystemHandler OnStartPlaying;

        // OnFinishedPlaying is activated when the ParticleSystem finishes playing.
        public event ParticleSystemHandler OnFinishedPlaying;

        private ParticleSystem mParticleSystem;
        /// <summary>
        /// Null until the first LateUpdate, so the initial state is recorded without raising an
        /// event.
        /// </summary>
        private bool? mIsAlive = null;

        void Awake()
        {
            mParticleSystem = GetComponent<ParticleSystem>();
        }

        /// <summary>
        /// Polled once per frame; a start and a finish within the same frame raise no event.
        /// </summary>
        void LateUpdate()
        {
            // IsAlive stays true while particles remain, so OnFinishedPlaying fires after the last
            // particle dies, not when emission stops.
            bool alive = mParticleSystem.IsAlive();

            if (!mIsAlive.HasValue)//é a primeira vez que passar por aqui
            {
                mIsAlive = alive;
            }
            else if (mIsAlive.Value != alive)//trocou de estado
            {
                if (alive)//armazenou o valor como falso - estava morta
                {
                    if (OnStartPlaying != null)
                        OnStartPlaying(mParticleSystem);
                }
                else
                {
                    if (OnFinishedPlaying != null)
                        OnFinishedPlaying(mParticleSystem);
                }

                mIsAlive = alive;
            }
        }
    }
}
