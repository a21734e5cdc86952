/*
 * Declares an empty component that adds no behaviour to its GameObject.
 */
using UnityEngine;

namespace peldador.Cydevex.Views
{
    public class AttackButton : MonoBehaviour
    {
	}
}
