/*
 * A bossfight level that uses an orthographic camera size of 550.
 */
namespace peldador.Cydevex.LevelManagement {
    public class ShamanBossfightLevel : BossfightLevel {
        protected override float GetCameraOrthoSize() {
            return 550f;
        }
    }
}
