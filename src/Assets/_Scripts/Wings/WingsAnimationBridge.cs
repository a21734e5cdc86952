/*
 * Inherits the boss bridge's Awake lookup, and on onWingsFlap calls SoundManager.SkyWingFlap at
 * its position only while IsBossActive.
 */
using peldador.Cydevex;
using peldador.Cydevex.Characters.Bosses.AnimationBridges;

public class WingsAnimationBridge : BaseBossAnimationBridge
{
    #region Properties
    public bool IsBossActive { get; set; }
    #endregion

    #region Methods
    public void onWingsFlap()
    {
        if (IsBossActive)
            SoundManager.SkyWingFlap(base.transform.position);
    }
    #endregion
}
