/*
 * Runs a layer where the player picks one skin from a category: outfit, fishing rod or hook. The
 * datapack names the category's enum type. FillCards maps each enum value, by its integer, onto
 * one of four cards, places the selector on the card matching the inventory's current choice
 * without saving anything, and sets each card's input from whether it is unlocked. Clicking a card
 * writes that choice straight into InventoryManager.Datasource, clears the card's new-item flag in
 * SaveManager and refreshes the character model. When the view closes, the datapack's callback
 * fires only if the final choice differs from the one selected at opening.
 */
using System;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.Inventory;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.tk2d;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
    public class ItemsView : SelectableItemContainerView
    {
        private Tk2dTextMeshContainer mCategoryTextContainer;
        private TextMeshFormatTemplate mCategoryTextTemplate;
        private ItemsViewDatapack mDatapack;
        /// <summary>
        /// This is the card under the selector. SelectItem sets it, and the closing effect reads it
        /// to detect a change.
        /// </summary>
        private LockableItemCard mSelectedItemCard;
        /// <summary>
        /// Holds the value selected when the view opened. On close it is the baseline for deciding
        /// whether to fire the datapack's callback.
        /// </summary>
        private object mInitialySelectedItemValue;
        private Type mItemsType;
        /// <summary>
        /// Each enum value's integer indexes this array, so a category's values must lie between 0
        /// and 3.
        /// </summary>
        private LockableItemCard[] mItemCards;

        private RewiredController mRewiredController;

        [SerializeField]
        private GameObject _closeButton;
        [SerializeField]
        private tk2dSlicedSprite _selector;
        [SerializeField]
        private tk2dTextMesh _categoryTextMesh;
        [SerializeField]
        private LockableItemCard _item1;
        [SerializeField]
        private LockableItemCard _item2;
        [SerializeField]
        private LockableItemCard _item3;
        [SerializeField]
        private LockableItemCard _item4;
        [SerializeField]
        private MainCharacterModel _model;
        [SerializeField]
        private DetailsContainer _recipeContainer;

        public delegate void ItemsViewHandler(ItemsView view);

        public event ItemsViewHandler ClosedAnimationEnded;

        protected override void Awake()
        {
            base.Awake();

            mAutoClickUponSelection = true;

            mRewiredController = ControllerManager.GetController<RewiredController>();

            // Only the second delegate of each registration does any work; for this button it
            // closes the layer.
            RegisterButtonAction(_closeButton.name, delegate
            {

            }, delegate
            {
                Close();
            });

            RegisterButtonAction(_item1.name, delegate 
            {
            }, delegate 
            {
                OnClickItem1();
            });

            RegisterButtonAction(_item2.name, delegate
            {
            }, delegate
            {
                OnClickItem2();
            });

            RegisterButtonAction(_item3.name, delegate
            {
            }, delegate
            {
                OnClickItem3();
            });

            RegisterButtonAction(_item4.name, delegate
            {
            }, delegate
            {
                OnClickItem4();
            });

            // The order matters: a card's position in this array is the enum integer that
            // FillCards uses to reach it.
            mItemCards = new LockableItemCard[] { _item1, _item2, _item3, _item4 };

            mCategoryTextContainer = new Tk2dTextMeshContainer(_categoryTextMesh);
            // The template is kept so SetCategoryTitle can format each new title after this mesh's
            // template.
            mCategoryTextTemplate = TextMeshFormatter.GetTemplate(mCategoryTextContainer);

            // This must happen before OnStart, because the model's Refresh reads the container
            // stored here.
            _model.Initialize(_recipeContainer);
        }

        public override void OnStart()
        {
            _model.Refresh();
        }

        /// <summary>
        /// Escape always closes the view and reports the input as handled.
        /// </summary>
        public override bool OnEscapeKeyDown()
        {
            Close();

            return true;
        }

        public override bool OnTestGenericInput()
        {
            // Any of the back, commit or pause commands closes the view through the escape path.
            // All other input falls through to the base class.
            if (ControllerManager.TestCommandUp("BACK")
               || ControllerManager.TestCommandUp("COMMIT")
               || ControllerManager.TestCommandUp("PAUSE"))
            {
                OnEscapeKeyDown();

                return true;
            }

            return base.OnTestGenericInput();
        }

        public override void OnDataPackReceived(object dataPack)
        {
            // The cast throws InvalidCastException if the datapack is not an ItemsViewDatapack.
            mDatapack = ((ItemsViewDatapack)dataPack);
            mItemsType = mDatapack.ItemsCategory;

            // The key stays null when the type is none of the three categories, and it is still
            // passed to SetCategoryTitle.
            string categoryLocalizedTitleKey = null;

            if (mItemsType.IsType<MainCharacterSkins>())
            {
                categoryLocalizedTitleKey = ItemMetadataRetriever.MainCharacterSkinsItemDataRetriever.GetCategoryLocalizedNameKey();
                SoundManager.PlayOutfitSelectionWindowOpened();
            }
            else if (mItemsType.IsType<FishingRodSkins>())
            {
                categoryLocalizedTitleKey = ItemMetadataRetriever.FishingRodSkinsItemDataRetriever.GetCategoryLocalizedNameKey();
                SoundManager.PlayRodSelectionWindowOpened();
            }
            else if (mItemsType.IsType<HookSkins>())
            {
                categoryLocalizedTitleKey = ItemMetadataRetriever.HookSkinsItemDataRetriever.GetCategoryLocalizedNameKey();
                SoundManager.PlayHookSelectionWindowOpened();
            }

            SetCategoryTitle(categoryLocalizedTitleKey);
            FillCards(mItemsType);

            // With a joystick assigned, the close button is hidden and its input is turned off, so
            // only the back, commit or pause commands can close the view.
            bool hasJoystickAssigned = mRewiredController.HasJoystickAssigned;

            _closeButton.SetActive(!hasJoystickAssigned);
            SetInputStateOnComponent(_closeButton.name, !hasJoystickAssigned);
        }

        public override void OnLayerEffectStarted(bool removing)
        {
            base.OnLayerEffectStarted(removing);

            if (removing)
            {
                // object.Equals compares the boxed enum values by value. Trying other skins and
                // then reselecting the original therefore counts as no change, and the callback
                // does not fire.
                if (!object.Equals(mSelectedItemCard.ItemValue, mInitialySelectedItemValue))
                {
                    mDatapack.SelectedItemChangedAction.Invoke();
                }

                if (mItemsType.IsType<MainCharacterSkins>())
                {
                    SoundManager.PlayOutfitSelectionWindowClosed();
                }
                else if (mItemsType.IsType<FishingRodSkins>())
                {
                    SoundManager.PlayRodSelectionWindowClosed();
                }
                else if (mItemsType.IsType<HookSkins>())
                {
                    SoundManager.PlayHookSelectionWindowClosed();
                }

                // Cards are told the view is exiting as soon as the closing effect starts.
                foreach (LockableItemCard itemCard in mItemCards)
                {
                    itemCard.OnViewExiting();
                }
            }
        }

        public override void OnLayerEffectFinished(bool removing)
        {
            base.OnLayerEffectFinished(removing);

            if (removing)
            {
                if (ClosedAnimationEnded != null)
                {
                    ClosedAnimationEnded(this);
                }
            }
            else
            {
                // Cards are told the view is ready only once the opening effect has finished.
                foreach (LockableItemCard itemCard in mItemCards)
                {
                    itemCard.OnViewReady();
                }
            }
        }

        private void FillCards(Type itemsType)
        {
            // Enum.GetValues returns the values in ascending order. Each value is cast to int to
            // pick its card, so value 2, for example, fills _item3.
            Array values = Enum.GetValues(itemsType);

            foreach (object v in values)
            {
                int i = (int)v;
                LockableItemCard itemCard = mItemCards[i];

                bool itemSelected = false;

                if (itemsType.IsType<MainCharacterSkins>())
                {
                    MainCharacterSkins mainCharacterSkins = (MainCharacterSkins)v;

                    itemCard.SetItem(mainCharacterSkins);

                    if (InventoryManager.Datasource.SelectedMainCharacterSkin.Equals(mainCharacterSkins))
                        itemSelected = true;
                }
                else if (itemsType.IsType<FishingRodSkins>())
                {
                    FishingRodSkins fishingRodSkins = (FishingRodSkins)v;
                    itemCard.SetItem(fishingRodSkins);

                    if (InventoryManager.Datasource.SelectedFishingRodSkin.Equals(fishingRodSkins))
                        itemSelected = true;
                }
                else if (itemsType.IsType<HookSkins>())
                {
                    HookSkins hookSkins = (HookSkins)v;
                    itemCard.SetItem(hookSkins);

                    if (InventoryManager.Datasource.SelectedHookSkin.Equals(hookSkins))
                        itemSelected = true;
                }

                // The matching card gets the selector without writing back to the inventory. Its
                // value becomes the baseline for change detection on close.
                if (itemSelected)
                {
                    SelectItem(itemCard, false);
                    mInitialySelectedItemValue = itemCard.ItemValue;

                    // StartingIndex is set one past the array position, so enum value 0 gives 1.
                    StartingIndex = i + 1;
                }
                
                // Each card's input follows its unlock state, so locked cards take no clicks.
                SetInputStateOnComponent(itemCard.name, itemCard.IsUnlocked);
            }
        }

        private void SetCategoryTitle(string localizedTitleKey)
        {
            // The key is looked up in the ITEMS localization table.
            string localizedCategoryTitle = LocalizationManager.GetText("ITEMS", localizedTitleKey);
            TextMeshFormatter.FormatTextMeshFollowingTemplate(mCategoryTextContainer, localizedCategoryTitle, mCategoryTextTemplate);
        }

        private void SelectItem(LockableItemCard itemCard, bool setInInventory = true)
        {
            // The selector moves to the card's x and y but keeps its own z.
            _selector.transform.position = new Vector3(itemCard.transform.position.x, itemCard.transform.position.y, _selector.transform.position.z);
            mSelectedItemCard = itemCard;

            // FillCards passes false here, so opening the view neither rewrites the inventory,
            // plays a selection sound nor refreshes the model.
            if (setInInventory)
            {
                Type itemType = mDatapack.ItemsCategory;
                object itemValue = itemCard.ItemValue;

                if (itemType.IsType<MainCharacterSkins>())
                {
                    MainCharacterSkins mainCharacterValue = (MainCharacterSkins)itemValue;
                    InventoryManager.Datasource.SelectedMainCharacterSkin = mainCharacterValue;

                    // The first selection of an unseen skin marks it as visualized and removes the
                    // card's new icon. Later selections of the same skin skip this step.
                    if (!SaveManager.IsMainCharacterSkinVisualized(mainCharacterValue))
                    {
                        SaveManager.SetIsMainCharacterSkinVisualized(mainCharacterValue, true);
                        mSelectedItemCard.RemoveIcon();
                    }

                    SoundManager.PlayOutfitSelected();
                }
                else if (itemType.IsType<FishingRodSkins>())
                {
                    FishingRodSkins fishingRodSkin = (FishingRodSkins)itemValue;
                    InventoryManager.Datasource.SelectedFishingRodSkin = fishingRodSkin;

                    if (!SaveManager.IsFishingRodSkinVisualized(fishingRodSkin))
                    {
                        SaveManager.SetIsFishingRodSkinVisualized(fishingRodSkin, true);
                        mSelectedItemCard.RemoveIcon();
                    }

                    SoundManager.PlayRodSelected();
                }
                else if (itemType.IsType<HookSkins>())
                {
                    HookSkins hookSkin = (HookSkins)itemValue;
                    InventoryManager.Datasource.SelectedHookSkin = hookSkin;

                    if (!SaveManager.IsHookSkinVisualized(hookSkin))
                    {
                        SaveManager.SetIsHookSkinVisualized(hookSkin, true);
                        mSelectedItemCard.RemoveIcon();
                    }

                    SoundManager.PlayHookSelected();
                }

                // Refresh reads the inventory again, so the model shows the choice just written.
                _model.Refresh();
            }
        }

        private void OnClickItem1()
        {
            SelectItem(_item1);
        }

        private void OnClickItem2()
        {
            SelectItem(_item2);
        }

        private void OnClickItem3()
        {
            SelectItem(_item3);
        }

        private void OnClickItem4()
        {
            SelectItem(_item4);
        }

        private void Close()
        {
            LayerManager.Instance.RemoveLayer(gameObject, false, false);
        }
    }

    /// <summary>
    /// Carries the enum type of the category to show and the callback that ItemsView runs on close
    /// when the choice has changed.
    /// </summary>
    public class ItemsViewDatapack
    {
        private Type _mItemsCategory;
        private Action _mSelectedItemChangedAction;

        public ItemsViewDatapack(Type itemsCategory, Action selectedItemChangedAction)
        {
            _mItemsCategory = itemsCategory;
            _mSelectedItemChangedAction = selectedItemChangedAction;
        }

        public Type ItemsCategory
        {
            get
            {
                return _mItemsCategory;
            }
        }

        public Action SelectedItemChangedAction
        {
            get
            {
                return _mSelectedItemChangedAction;
            }
        }
    }
}
