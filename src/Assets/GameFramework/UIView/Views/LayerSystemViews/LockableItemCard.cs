using peldador.Cydevex.Inventory;
using tk2dRuntime;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{

    public class LockableItemCard : BaseItemCard
    {
        private const string LOCKED_SPRITE_NAME = "ItemLocked";

        private bool _mIsUnlocked;
        public bool IsUnlocked{
            get{return _mIsUnlocked;}
        }

        protected override void SetData<T>(CategoryItemDataRetriever<T> categoryItemDataRetriever, T value)
        {
            System.Type type = typeof(T);
            object vauleObj = value;

            if (type.IsType<MainCharacterSkins>())
            {
                _mIsUnlocked = SaveManager.IsMainCharacterSkinUnlocked((MainCharacterSkins)vauleObj);
            }
            else if (type.IsType<FishingRodSkins>())
            {
                _mIsUnlocked = SaveManager.IsFishingRodSkinUnlocked((FishingRodSkins)vauleObj);
            }
            else if (type.IsType<HookSkins>())
            {
                _mIsUnlocked = SaveManager.IsHookSkinUnlocked((HookSkins)vauleObj);
            }
            else
            {
#if DEBUG
                Debug.LogWarning("Non supported type: " + type + ". Using default value: locked.");
#endif
            }

            TitleTextMesh.gameObject.SetActive(_mIsUnlocked);
            DescriptionTextMesh.gameObject.SetActive(_mIsUnlocked);

            base.SetData<T>(categoryItemDataRetriever, value);
        }

        protected override void SetSprite<T>(tk2dBaseSprite sprite, CategoryItemDataRetriever<T> categoryItemDataRetriever, T value)
        {
            if (IsUnlocked)
            {
                base.SetSprite<T>(sprite, categoryItemDataRetriever, value);
            }
            else
            {
                sprite.SetSprite(LOCKED_SPRITE_NAME);
            }
        }

        protected override bool ShouldShowNewItem(MainCharacterSkins mainCharacterSkin)
        {
            return !SaveManager.IsMainCharacterSkinVisualized(mainCharacterSkin);
        }

        protected override bool ShouldShowNewItem(FishingRodSkins fishingRodSkin)
        {
            return !SaveManager.IsFishingRodSkinVisualized(fishingRodSkin);
        }

        protected override bool ShouldShowNewItem(HookSkins hookSkin)
        {
            return !SaveManager.IsHookSkinVisualized(hookSkin);
        }
    }
}
