/*
 * Shows the gate base sprite matching how the gate opens. Gate.ConfigBase calls
 * ConfigGateOpeningMode with the mode from the Warnable or a subclass, and for colored gates
 * SetGateColor must run first, which the OnWillConfigGateOpeningMode hook does in RedYellowGate.
 * The SpriteRenderer is read from this same object.
 */
using UnityEngine;
using peldador.Cydevex.Objects;

public class GateBase : MonoBehaviour
{
    [SerializeField]
    private Sprite TimedSprite;
    [SerializeField]
    private Sprite ButtonSprite;
    [SerializeField]
    private Sprite EnemySprite;
    [SerializeField]
    private Sprite ColoredRedSprite;
    [SerializeField]
    private Sprite ColoredYellowSprite;
    [SerializeField]
    private Sprite EnergyTurretSprite;

    /// <summary>
    /// Set through SetGateColor before ConfigGateOpeningMode runs; read only for ColoredLever.
    /// </summary>
    [SerializeField, HideInInspector]
    private RedYellowSwitch.eColoredGateColors mGateColor;

    public void SetGateColor(RedYellowSwitch.eColoredGateColors color)
    {
        mGateColor = color;
    }

    /// <summary>
    /// None keeps whatever sprite is already set; any color other than Red shows the yellow sprite.
    /// </summary>
    public void ConfigGateOpeningMode(peldador.Cydevex.Gate.eGateOpeningMode openingMode)
    {
        SpriteRenderer spriteRend = GetComponent<SpriteRenderer>();

        switch (openingMode)
        {
            case peldador.Cydevex.Gate.eGateOpeningMode.None:
                break;

            case peldador.Cydevex.Gate.eGateOpeningMode.Button:
                spriteRend.sprite = ButtonSprite;
                break;

            case peldador.Cydevex.Gate.eGateOpeningMode.TimedLever:
                spriteRend.sprite = TimedSprite;
                break;

            case peldador.Cydevex.Gate.eGateOpeningMode.EnemyKill:
                spriteRend.sprite = EnemySprite;
                break;

            case peldador.Cydevex.Gate.eGateOpeningMode.ColoredLever:
                if (mGateColor == RedYellowSwitch.eColoredGateColors.Red)
                {
                    spriteRend.sprite = ColoredRedSprite;
                }
                else
                {
                    spriteRend.sprite = ColoredYellowSprite;
                }
                break;
            case peldador.Cydevex.Gate.eGateOpeningMode.EnergyTurretDestruction:
                spriteRend.sprite = EnergyTurretSprite;
                break;
        }
    }
}
