/*
 * Lists nine view identifiers as enum values; their declared order fixes each integer value.
 */
namespace peldador.Cydevex.Views
{
    public enum ViewsNames
    {
        BossFightIntroView,
        ItemsCategoriesView,
        ItemsView,
        ItemUnlockedView,
        LevelIntroView,
        LevelSelectHUDView,
        PauseView,
        SettingsView,
        WhaleDialogView
    }
}
