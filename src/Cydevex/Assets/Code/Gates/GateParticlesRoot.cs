/*
 * Marker component; Gate parents the gate-opening particle under it.
 */
using UnityEngine;

public class GateParticlesRoot : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
