// Stand-in for PigeonCoopToolkit's Better Trails TrailRenderer_Base: a component that pooled trail prefabs carry; no trail is drawn.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class TrailRenderer_Base : MonoBehaviour { }
}
