/*
 * Layer numbers by name; each alias repeats another's value, e.g. RectScenery equals Wall, 10.
 */
namespace peldador.Cydevex
{
    public enum Layers
    {
        Wall = 10,
        RectScenery = Wall,
        MainCharacter = 13,
        Destructible = MainCharacter,
        Rock = 20,
        PowerSceneryDestructible = Rock,
        Slash = 24,
        PowerScenerySquareRect = Slash
    }
}
