/*
 * Dresses a character built from six sprite renderers in the skin, hook and fishing rod currently
 * selected in the inventory datasource. Initialize must store the details container before Refresh
 * is called, because Refresh looks up each selection in that container and copies the resulting
 * sprites onto the renderers.
 */
using peldador.Cydevex.Inventory;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
    public class MainCharacterModel : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _body;
        [SerializeField]
        private SpriteRenderer _cape;
        [SerializeField]
        private SpriteRenderer _head;
        [SerializeField]
        private SpriteRenderer _line;
        [SerializeField]
        private SpriteRenderer _lure;
        [SerializeField]
        private SpriteRenderer _fishingRod;

        private DetailsContainer mRecipeContainer;

        public void Initialize(DetailsContainer recipeContainer)
        {
            mRecipeContainer = recipeContainer;
        }

        /// <summary>
        /// Reads the selections from InventoryManager.Datasource on every call, so callers run it
        /// again after changing any selection. It throws a NullReferenceException if Initialize has
        /// not run yet.
        /// </summary>
        public void Refresh()
        {
            ///
            /// Skin
            /// 

            SkinDetails skinDetails = mRecipeContainer.GetSkinRecipe(InventoryManager.Datasource.SelectedMainCharacterSkin);
            _body.sprite = skinDetails.Body;
            _cape.sprite = skinDetails.Cape;
            _head.sprite = skinDetails.Head;

            ///
            /// Hook
            /// 

            HookDetails hookDetails = mRecipeContainer.GetHookRecipe(InventoryManager.Datasource.SelectedHookSkin);
            _lure.sprite = hookDetails.Lure;
            _line.sprite = hookDetails.Line;

            ///
            /// Fishing rod
            /// 

            FishingRodDetails fishingRodDetails = mRecipeContainer.GetFishingRodRecipe(InventoryManager.Datasource.SelectedFishingRodSkin);
            _fishingRod.sprite = fishingRodDetails.FishingRod;
        }
    }
}
