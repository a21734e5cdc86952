/*
 * Same tint behaviour as HitTintApply, under its own component type.
 */
namespace peldador.Cydevex.Effects
{
    public class HookHighlighter : HitTintApply
    {
    }
}
