using System;
using UnityEngine;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Controllers;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.tk2d;

#pragma warning disable 0649

namespace peldador.Cydevex.Views.LayerSystemViews {
	
/// <summary>
/// Item categories view is the main view used to selected/deselect categories used on the current game.
/// </summary>
public class ItemsCategoriesView : SelectableItemContainerView {
#pragma warning restore 0649

#pragma warning disable 0649
    [SerializeField]
    private ItemCard _mainCharacterSkinButton;

    [SerializeField]
    private ItemCard _fishingRodSkinButton;

    [SerializeField]
    private ItemCard _hookSkinButton;

    [SerializeField]
    private GameObject _backButton;

    [SerializeField]
    private GameObject _okButton;
    
    [SerializeField]
    private GameObject _pressXToPlayLabel;
#pragma warning restore 0649

    /// <summary>
    /// Closed handler.
    /// </summary>
    public delegate void ItemsCategoriesViewHandler (ItemsCategoriesView view);

    /// <summary>
    /// Occurs when component is closed.
    /// </summary>
    public event ItemsCategoriesViewHandler Closed;

    /// <summary>
    /// Occurs when the closing animation finished.
    /// </summary>
    public event ItemsCategoriesViewHandler ClosedAnimationEnded;

    /// <summary>
    /// Assigned only in OnDataPackReceived. OnOkClick uses it to choose the scene, so confirming
    /// before the datapack arrives would load from the default value.
    /// </summary>
    private LevelIdentification mLevelIdentification;

    private ItemsView mItemsView;

    private RewiredController mRewiredController;

    // Registers button actions and loads the items view.
    protected override void Awake () {
        base.Awake ();
        RegisterButtonAction (_mainCharacterSkinButton.name, delegate (GameObject gameobject) {
        }, delegate(GameObject gameobject) {
            this.OnMainCharacterSkinButtonClick();
        });
        RegisterButtonAction (_fishingRodSkinButton.name, delegate (GameObject gameobject) {
        }, delegate(GameObject gameobject) {
            this.OnFishingRodSkinButtonClick();
        });
        RegisterButtonAction (_hookSkinButton.name, delegate (GameObject gameobject) {
        }, delegate(GameObject gameobject) {
            this.OnHookSkinButtonClick();
        });
        RegisterButtonAction (_backButton.name, delegate (GameObject gameobject) {
        }, delegate(GameObject gameobject) {
            this.OnBackClick();
        });
        RegisterButtonAction (_okButton.name, delegate (GameObject gameobject) {
        }, delegate(GameObject gameobject) {
            this.OnOkClick();
        });
        
        // ItemsView is loaded once and reused for every category. It stays inactive until
        // OpenItemsView turns it on.
        mItemsView = ViewLoader.Instance.LoadView (ViewsNames.ItemsView).GetComponent<ItemsView> ();
        mItemsView.ClosedAnimationEnded += OnClosedAnimationEnded;
        mItemsView.gameObject.SetActive (false);

        mRewiredController = ControllerManager.GetController<RewiredController>();
        // The label stays visible only with a joystick that is not just an Apple TV one. This
        // differs from the gamepad test in OnDataPackReceived, which only checks for any joystick.
        if (!mRewiredController.HasJoystickAssigned || mRewiredController.HasOnlyAppleTVJoystickAssigned) {
            _pressXToPlayLabel.SetActive (false);
        }
    }

    // Deactivates the ItemsView when the closing animation ends to avoid Raycaster Collider 2D issues.
    private void OnClosedAnimationEnded (ItemsView view) {
        view.gameObject.SetActive (false);
    }

    // Shows the main character skins view.
    private void OnMainCharacterSkinButtonClick () {
        this.OpenItemsView (typeof (MainCharacterSkins));
    }

    // Shows the fishing rod skins view.
    private void OnFishingRodSkinButtonClick () {
        this.OpenItemsView (typeof (FishingRodSkins));
    }

    // Shows the hook skins view.
    private void OnHookSkinButtonClick () {
        this.OpenItemsView (typeof (HookSkins));
    }

    // Closes this view.
    private void OnBackClick () {
        this.Close();
    }

    private void OnOkClick () {
        // Saves before the scene change so the selections made in this view are kept.
        InventoryManager.SaveChanges();
        
        // Load the current level.
        var levelName = LevelNameManager.GetSceneName(mLevelIdentification);
        SoundManager.PlayLevelSelectLevelEnter();
        // Music fades out instead of cutting, and the load starts right after the fade is
        // requested.
        SoundManager.StopAllMusic(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        LoadingManager.LoadAnotherScene(levelName, null);
    }

    // Opens an item view categorizing the items based on itemsCategory argument.
    private void OpenItemsView (Type itemsCategory) {
        // Refresh is handed over so the three cards can be reloaded from the current selection.
        var itemsViewDatapack = new ItemsViewDatapack (itemsCategory, Refresh);
        
        // Must be reactivated first, because Awake and every closing animation leave ItemsView
        // inactive.
        mItemsView.gameObject.SetActive (true);
        LayerManager.Instance.AddLayerOnTop (mItemsView.gameObject, activateInput: true, dataPack: itemsViewDatapack);
    }

    private void Close () {
        SoundManager.PlayItemCategoriesWindowClosed();
        LayerManager.Instance.RemoveLayer(this.gameObject);
    }

    private void Refresh () {
        this._mainCharacterSkinButton.SetItem(InventoryManager.Datasource.SelectedMainCharacterSkin);
        this._fishingRodSkinButton.SetItem(InventoryManager.Datasource.SelectedFishingRodSkin);
        this._hookSkinButton.SetItem(InventoryManager.Datasource.SelectedHookSkin);
    }

    /// <summary>
    /// Overrides <see cref="Cydevex.SelectableItemContainerView.OnTestGenericInput()">method</see> to
    /// add <b>X</b> as an input to play.
    /// </summary>
    /// <returns><c>true</c> if key is detected, <c>false</c> otherwise.</returns>
    public override bool OnTestGenericInput () {
        // BACK is tested first. If it and X_TO_PLAY are released in the same frame, the view
        // closes instead of loading the level.
        if (ControllerManager.TestCommandUp ("BACK")) {
            OnEscapeKeyDown();
            return true;
        } else if (ControllerManager.TestCommandUp ("X_TO_PLAY") || ControllerManager.TestCommandUp ("PAUSE")) {
            OnOkClick();
            return true;
        }

        return base.OnTestGenericInput ();
    }
    
    /// <summary>
    /// Overrides <see cref="Cydevex.InputLayerSystemView.OnEscapeKeyDown()"/> to add a specific animation for this view.
    /// </summary>
    /// <returns><c>true</c> if key is detected, <c>false</c> otherwise.</returns>
    public override bool OnEscapeKeyDown () {
        this.Close();
        return true;
    }

    /// <summary>
    /// Overrides <see cref="Cydevex.InputLayerSystemView.OnStart()"/> to use this view components techniques.
    /// </summary>
    public override void OnStart () {
        // Cards are filled from the datasource each time the view starts, so they reflect
        // selections made elsewhere.
        this.Refresh();
    }
    
    /// <summary>
    /// Overrides <see cref="UGUILayerSystemView.OnLayerEffectStarted(bool)"/>.
    /// </summary>
    /// <param name="removing">True if removing</param>
    public override void OnLayerEffectStarted (bool removing) {
        base.OnLayerEffectStarted (removing);
        
        if (removing) {
            // Icon animations stop as soon as the exit effect begins. They restart only after a
            // later opening effect finishes.
            this._mainCharacterSkinButton.OnViewExiting ();
            this._fishingRodSkinButton.OnViewExiting ();
            this._hookSkinButton.OnViewExiting ();

            if (Closed != null) {
                Closed (this);
            }
        } else {
            SoundManager.PlayItemCategoriesWindowOpened();
        }
    }
    
    /// <summary>
    /// Overrides <see cref="Cydevex.InputLayerSystemView.OnLayerEffectFinished(bool)"/>.
    /// </summary>
    /// <param name="removing">True if removing</param>
    public override void OnLayerEffectFinished (bool removing) {
        base.OnLayerEffectFinished (removing);
        
        if (removing) {
            if (ClosedAnimationEnded != null) {
                ClosedAnimationEnded (this);
            }
        } else {
            // Animation starts only once the opening effect is done, and only on cards whose new
            // icon SetItem left active.
            this._mainCharacterSkinButton.OnViewReady ();
            this._fishingRodSkinButton.OnViewReady ();
            this._hookSkinButton.OnViewReady();
        }
    }

    /// <summary>
    /// Overrides <see cref="Cydevex.InputLayerSystemView.OnDataPackReceived(object)"/> to process any datapack received.
    /// </summary>
    /// <param name="dataPack">Received datapack.</param>
    public override void OnDataPackReceived (object dataPack) {
        this.mLevelIdentification = (LevelIdentification)dataPack;

        // With a gamepad, Back and OK are hidden and take no input. The BACK, X_TO_PLAY and PAUSE
        // commands in OnTestGenericInput replace them.
        bool usingGamepad = this.mRewiredController.HasJoystickAssigned;
        this._backButton.SetActive (!usingGamepad);
        this.SetInputStateOnComponent (this._backButton.name, !usingGamepad);
        this._okButton.SetActive (!usingGamepad);
        this.SetInputStateOnComponent (this._okButton.name, !usingGamepad);

    }

}

}
