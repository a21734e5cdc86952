/*
 * Marker component; Gate.OnValidate toggles it for horizontal gates.
 */
using UnityEngine;

public class GateHorizontalRoot : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {

    }
}
