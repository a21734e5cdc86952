/*
 * Marker component; Gate finds it to collect the bar Animators beneath it.
 */
using UnityEngine;

public class GateBarsRoot : MonoBehaviour
{
}
