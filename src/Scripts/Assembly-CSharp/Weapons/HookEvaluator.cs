/*
 * Holds a swappable predicate, true by default, that HookAimRenderer calls to decide whether a
 * highlighted collider can be hooked.
 */
namespace peldador.Cydevex.Weapons {

    using System;
    using UnityEngine;

    public sealed class HookEvaluator : MonoBehaviour {

        private Func<bool> _mAcceptsHookEvaluator = () => {
            return true;
        };

        public Func<bool> AcceptsHookEvaluator {
            get { return _mAcceptsHookEvaluator; }
            set { _mAcceptsHookEvaluator = value; }
        }
    }
}
