/*
 * Marker component; Gate.OnValidate toggles it for vertical gates.
 */
using UnityEngine;

public class GateVerticalRoot : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {

    }
}
