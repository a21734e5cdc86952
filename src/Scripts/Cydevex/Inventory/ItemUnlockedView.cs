/*
 * Announces a newly unlocked item and lets the player equip it or skip it. OnDataPackReceived
 * stores an ItemUnlockedDatapack whose untyped alias holds a MainCharacterSkins, FishingRodSkins
 * or HookSkins value. The same type test picks the retriever that FillData uses to localize the
 * name and description and to set the icon. Awake must run first, since it builds the text
 * containers and templates that FillData writes through. Equipping makes the alias the selected
 * skin of its category, marks it visualized, saves and closes. Skip and escape only close, and
 * Closed fires when the removal effect starts.
 */
using System;
using UnityEngine;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.LevelManagement;
using peldador.Cydevex.Controllers;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.tk2d;

#pragma warning disable 0649

namespace peldador.Cydevex.Views.LayerSystemViews {
	
/// <summary>
/// User interface used to tell the user that he has unlocked a new item, and suggest him to equip it.
/// </summary>
public class ItemUnlockedView : SelectableItemContainerView {

#pragma warning restore 0649

#pragma warning disable 0649
    [SerializeField]
    private tk2dBaseSprite _itemIconSprite;

    [SerializeField]
    private tk2dTextMesh _itemNameTextMesh;

    [SerializeField]
    private tk2dTextMesh _itemDescriptionTextMesh;

    [SerializeField]
    private GameObject _equipButton;

    [SerializeField]
    private GameObject _skipButton;
#pragma warning restore 0649

    /// <summary>
    /// Closed handler.
    /// </summary>
    public delegate void ItemUnlockedViewHandler (ItemUnlockedView view);

    /// <summary>
    /// Occurs when component is closed.
    /// </summary>
    public event ItemUnlockedViewHandler Closed;

    /// <summary>
    /// Templates are read once in Awake and reused by every FillData call, so each item is
    /// formatted the same way.
    /// </summary>
    private TextMeshFormatTemplate mItemNameTemplate;
    private TextMeshFormatTemplate mItemDescriptionTemplate;
    private Tk2dTextMeshContainer mItemNameContainer;
    private Tk2dTextMeshContainer mItemDescriptionContainer;
    /// <summary>
    /// Set by OnDataPackReceived; EquipOnClick and FillData both read it, so a datapack must arrive
    /// before either runs.
    /// </summary>
    private ItemUnlockedDatapack mItemUnlockedDatapack;
	
	// Registers button actions and initializes text containers.
	protected override void Awake () {
		base.Awake ();
		// The equip press handler does nothing and the release equips; no generic button sound is
		// played because EquipOnClick plays a category-specific one.
		RegisterButtonAction (_equipButton.name, delegate (GameObject gameobject) {
            return;
		}, delegate(GameObject gameobject) {
            this.EquipOnClick();
		});

		RegisterButtonAction (_skipButton.name, delegate (GameObject gameobject) {
            SoundManager.PlayGenericButtonDown();
        }, delegate(GameObject gameobject) {
            this.SkipOnClick();
            SoundManager.PlayGenericButtonUp();
		});
        
        // The containers must exist before templates are taken from them.
        mItemNameContainer = new Tk2dTextMeshContainer(_itemNameTextMesh);
        mItemDescriptionContainer = new Tk2dTextMeshContainer(_itemDescriptionTextMesh);
        
        mItemNameTemplate = TextMeshFormatter.GetTemplate(mItemNameContainer);
        mItemDescriptionTemplate = TextMeshFormatter.GetTemplate(mItemDescriptionContainer);
	}
	
    // Overrides behaviour on equip button is clicked.
    private void EquipOnClick () {
        var alias = mItemUnlockedDatapack.UnlockedItemAlias;
        // The enum value arrives boxed as object, and `is` matches only its exact enum type. For
        // example, a boxed HookSkins fails the first two tests and lands in the third branch.
        if (alias is MainCharacterSkins) {
            var unlockedSkin = (MainCharacterSkins)alias;
            InventoryManager.Datasource.SelectedMainCharacterSkin = unlockedSkin;
            // The visualized flag is written only when it is still false. ItemCard reads these
            // flags to decide whether to show its new-item marker.
            if (!SaveManager.IsMainCharacterSkinVisualized(unlockedSkin)) {
                SaveManager.SetIsMainCharacterSkinVisualized(unlockedSkin, true);
            }
            
            SoundManager.PlayOutfitSelected();
        } else if (alias is FishingRodSkins) {
            var unlockedSkin = (FishingRodSkins)alias;
            InventoryManager.Datasource.SelectedFishingRodSkin = unlockedSkin;
            if (!SaveManager.IsFishingRodSkinVisualized(unlockedSkin)) {
                SaveManager.SetIsFishingRodSkinVisualized(unlockedSkin, true);
            }
            
            SoundManager.PlayRodSelected();
        } else if (alias is HookSkins) {
            var unlockedSkin = (HookSkins)alias;
            InventoryManager.Datasource.SelectedHookSkin = unlockedSkin;
            if (!SaveManager.IsHookSkinVisualized(unlockedSkin)) {
                SaveManager.SetIsHookSkinVisualized(unlockedSkin, true);
            }
            
            SoundManager.PlayHookSelected();
        } else {
            Assert.ShouldNeverHappen ("Invalid argument in dataset?" + alias);
        }
        
        // Saves after the selection changes, so closing never leaves an equipped skin unsaved.
        InventoryManager.SaveChanges();
        this.Close();
    }
    
    // Overrides behaviour on exit button is clicked.
    private void SkipOnClick () {
        this.Close();
    }

    private void Close () {
        LayerManager.Instance.RemoveLayer(gameObject, false, true);
    }

    private void FillData <T> (CategoryItemDataRetriever<T> categoryItemDataRetriever) {
        // The unboxing cast succeeds only when T is the alias's exact enum type.
        // OnDataPackReceived guarantees this by choosing the retriever from the same type test.
        var unlockedItem = (T)mItemUnlockedDatapack.UnlockedItemAlias;
        string nameItem = LocalizationManager.GetText ("ITEMS", categoryItemDataRetriever.GetLocalizedNameKey(unlockedItem));
        string descriptionItem = LocalizationManager.GetText ("ITEMS", categoryItemDataRetriever.GetLocalizedDescriptionKey (unlockedItem));
        
        TextMeshFormatter.FormatTextMeshFollowingTemplate (mItemNameContainer, nameItem, mItemNameTemplate);
        TextMeshFormatter.FormatTextMeshFollowingTemplate (mItemDescriptionContainer, descriptionItem, mItemDescriptionTemplate);
        _itemIconSprite.SetSprite (categoryItemDataRetriever.GetIconSpriteName(unlockedItem));
    }

	/// <summary>
	/// Overrides <see cref="Cydevex.InputLayerSystemView.OnEscapeKeyDown()"/> to add a specific animation for this view.
	/// </summary>
	/// <returns><c>true</c> if key is detected, <c>false</c> otherwise.</returns>
	public override bool OnEscapeKeyDown () {
        // Escape behaves like skip: the view closes without equipping or saving.
        SkipOnClick();
		return true;
	}
		
    /// <summary>
    /// Overrides <see cref="UGUILayerSystemView.OnLayerEffectStarted(bool)"/>.
    /// </summary>
    /// <param name="removing">True if removing</param>
    public override void OnLayerEffectStarted (bool removing) {
        base.OnLayerEffectStarted (removing);
        
        // Closed is raised when the removal effect starts, not when it finishes; an opening effect
        // raises nothing.
        if (removing && Closed != null) {
            Closed (this);
        }
    }

    /// <summary>
    /// Overrides <see cref="Cydevex.InputLayerSystemView.OnDataPackReceived(System.Object)"/>.
    /// </summary>
    /// <param name="dataPack">Datapack received.</param>
    public override void OnDataPackReceived (object dataPack) {
        // The cast throws InvalidCastException when the datapack is not an ItemUnlockedDatapack.
        mItemUnlockedDatapack = (ItemUnlockedDatapack)dataPack;
        var unlockedAlias = mItemUnlockedDatapack.UnlockedItemAlias;

        // Unsafe type schema is in place at the moment, so check if the inserted item is valid for this view.
        if (unlockedAlias is MainCharacterSkins) {
            FillData (ItemMetadataRetriever.MainCharacterSkinsItemDataRetriever);
        } else if (unlockedAlias is FishingRodSkins) {
            FillData (ItemMetadataRetriever.FishingRodSkinsItemDataRetriever);
        } else if (unlockedAlias is HookSkins) {
            FillData (ItemMetadataRetriever.HookSkinsItemDataRetriever);
        } else {
            // An alias of any other type fills no text and no icon.
            Assert.ShouldNeverHappen ("Invalid argument in dataset?" + unlockedAlias);
        }
    }

    /// <summary>
    /// Overrides <see cref="Cydevex.InputLayerSystemView.OnStart()"/> to delegate to this view components
    /// techniques.
    /// </summary>
    public override void OnStart() {
    }

}

}
