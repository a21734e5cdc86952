/*
 * Exposes slash hits, with their damage, as events. The two public methods raise the matching
 * trigger or collision event for the code that delivers a hit.
 */
namespace peldador.Cydevex.Weapons {
    using peldador.Utils.Pause;


    using UnityEngine;

    public class SlashReceiver : MonoBehaviour {

        public delegate void OnTriggerEnterSlash(Collider other, int damage);
        public delegate void OnCollisionEnterSlash(Collision collision, int damage);

        public event OnTriggerEnterSlash ReceiveWithOnTriggerEnter;
        public event OnCollisionEnterSlash ReceiveWithOnCollisionEnter;

        public void OnReceiveWithOnCollisionEnter(Collision collision, int damage) {
            ReceiveWithOnCollisionEnter(collision, damage);
        }

        public void OnReceiveWithOnTriggerEnter(Collider other, int damage) {
            ReceiveWithOnTriggerEnter(other, damage);
        }
    }
}
