using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Cydevex.Inventory;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.tk2d;
using UnityEngine;

#pragma warning disable 0649

namespace peldador.Cydevex.Views.LayerSystemViews {
/// <summary>
/// Base card view for items in inventory. It handles managing its state and showing or not it's marked as new.
/// </summary>
public abstract class BaseItemCard : MonoBehaviour {

#pragma warning restore 0649

#pragma warning disable 0649
    [SerializeField]
    private tk2dTextMesh _titleTextMesh;

    [SerializeField]
    private tk2dBaseSprite _iconSprite;

    [SerializeField]
    private tk2dTextMesh _descriptionTextMesh;

    [SerializeField]
    private NewAdviseIcon _adviseIcon;
#pragma warning restore 0649

    /// <summary>
    /// Created in Awake, together with the two templates below. SetData uses all four, so SetItem
    /// must not be called before this component has awoken.
    /// </summary>
    private Tk2dTextMeshContainer mTitleContainer;
    private Tk2dTextMeshContainer mDescriptionContainer;
    private TextMeshFormatTemplate mTitleTemplate;
    private TextMeshFormatTemplate mDescriptionTemplate;
    /// <summary>
    /// Holds the last value passed to SetData, boxed as object. It stays null until the first
    /// SetItem call.
    /// </summary>
    private object _mItemValue;

    /// <summary>
    /// Protected constructor. Use this class as base.
    /// </summary>
    protected BaseItemCard () {
    }

    /// <value>
    /// Title text mesh.
    /// </value>
    protected tk2dTextMesh TitleTextMesh {
        get {
            return _titleTextMesh;
        }
    }

    /// <value>
    /// Description text mesh.
    /// </value>
    protected tk2dTextMesh DescriptionTextMesh {
        get {
            return _descriptionTextMesh;
        }
    }

    /// <value>
    /// Item value which is cheated with categories.
    /// </value>
    public object ItemValue {
        get {
            return _mItemValue;
        }
    }

    // Initializes internal members.
    void Awake () {
        mTitleContainer = new Tk2dTextMeshContainer(_titleTextMesh);
        mDescriptionContainer = new Tk2dTextMeshContainer(_descriptionTextMesh);

        // The templates capture each mesh as authored, before SetData first changes its text.
        // Every later format starts from that layout rather than from the previous item's text.
        mTitleTemplate = TextMeshFormatter.GetTemplate(mTitleContainer);
        mDescriptionTemplate = TextMeshFormatter.GetTemplate(mDescriptionContainer);
    }

    /// <summary>
    /// Sets the view data from CategoryEntity correctly formatted as view export.
    /// </summary>
    /// <param name="categoryItemDataRetriever">Wanted category.</param>
    /// <param name="value">Item to be setted.</param>
    /// <typeparam name="T">Category.</typeparam>
    protected virtual void SetData <T> (CategoryItemDataRetriever<T> categoryItemDataRetriever, T value) {
        string name = LocalizationManager.GetText("ITEMS", categoryItemDataRetriever.GetLocalizedNameKey(value));
        string description = LocalizationManager.GetText("ITEMS", categoryItemDataRetriever.GetLocalizedDescriptionKey(value));
        TextMeshFormatter.FormatTextMeshFollowingTemplate(mTitleContainer, name, mTitleTemplate);
        TextMeshFormatter.FormatTextMeshFollowingTemplate(mDescriptionContainer, description, mDescriptionTemplate);
        // Stored only after both texts are formatted. If localization or formatting throws,
        // ItemValue still holds the previous item.
        this._mItemValue = value;
        SetSprite(_iconSprite, categoryItemDataRetriever, value);
    }

    /// <summary>
    /// Sets the sprite associated with an item from a determined category.
    /// </summary>
    /// <param name="sprite">Sprite to be setted.</param>
    /// <param name="categoryItemDataRetriever">Category used to retrieve data.</param>
    /// <param name="value">Item to be used to obtain sprite.</param>
    /// <typeparam name="T">Category type.</typeparam>
    protected virtual void SetSprite <T> (tk2dBaseSprite sprite, CategoryItemDataRetriever<T> categoryItemDataRetriever, T value) {
        // Virtual, so subclasses can change how the icon is resolved. The base version uses the
        // retriever's sprite name as it is.
        sprite.SetSprite(categoryItemDataRetriever.GetIconSpriteName(value));
    }

    /// <summary>
    /// Sets the card data from an equipped main character skin.
    /// </summary>
    /// <param name="mainCharacterSkin">Main character skin equipped.</param>
    public void SetItem (MainCharacterSkins mainCharacterSkin) {
        // The icon's active state is set here, before the data. OnViewReady, OnViewExiting and
        // RemoveIcon all test activeSelf, so they follow whatever the last SetItem decided.
        _adviseIcon.gameObject.SetActive(ShouldShowNewItem(mainCharacterSkin));
        SetData(ItemMetadataRetriever.MainCharacterSkinsItemDataRetriever, mainCharacterSkin);
    }

    /// <summary>
    /// Sets the card data from an equipped fishing rod skin.
    /// </summary>
    /// <param name="fishingRodSkin">Fishing rod skin equipped.</param>
    public void SetItem (FishingRodSkins fishingRodSkin) {
        _adviseIcon.gameObject.SetActive(ShouldShowNewItem(fishingRodSkin));
        SetData(ItemMetadataRetriever.FishingRodSkinsItemDataRetriever, fishingRodSkin);
    }

    /// <summary>
    /// Sets the card data from an equipped hook skin.
    /// </summary>
    /// <param name="hookSkin">Hook skin equipped.</param>
    public void SetItem (HookSkins hookSkin) {
        _adviseIcon.gameObject.SetActive(ShouldShowNewItem(hookSkin));
        SetData(ItemMetadataRetriever.HookSkinsItemDataRetriever, hookSkin);
    }

    /// <summary>
    /// Attempts to delegate that the view is ready to represent itself correcltly.
    /// </summary>
    public void OnViewReady () {
        // Only an active icon is animated. A card whose icon was hidden by SetItem or RemoveIcon
        // stays still.
        if (_adviseIcon.gameObject.activeSelf) {
            _adviseIcon.StartAnimating();
        }
    }

    /// <summary>
    /// Attempts to delegate that the view will begin closed animation.
    /// </summary>
    public void OnViewExiting () {
        if (_adviseIcon.gameObject.activeSelf) {
            _adviseIcon.StopAnimating();
        }
    }

    /// <summary>
    /// Removes the icon
    /// </summary>
    public void RemoveIcon () {
        // Does nothing when the icon is already hidden. Otherwise it hides the icon and stops its
        // animation.
        if (_adviseIcon.gameObject.activeSelf) {
            _adviseIcon.gameObject.SetActive(false);
            _adviseIcon.StopAnimating();
        }
    }

    /// <summary>
    /// Associates any View uses to retrieve skins when using this ItemCard.
    /// </summary>
    /// <param name="mainCharacterSkin">Main selected main character skin by user</param>
    /// <returns><c>true</c> if the item has never been wore, <c>false</c> otherwise.</returns>
    protected abstract bool ShouldShowNewItem (MainCharacterSkins mainCharacterSkin);

    /// <summary>
    /// Associates any View uses to retrieve skins when using this ItemCard.
    /// </summary>
    /// <param name="fishingRodSkin">Main selected fishing rod skin by user</param>
    /// <returns><c>true</c> if the item has never been wore, <c>false</c> otherwise.</returns>
    protected abstract bool ShouldShowNewItem (FishingRodSkins fishingRodSkin);

    /// <summary>
    /// Associates any View uses to retrieve skins when using this ItemCard.
    /// </summary>
    /// <param name="hookSkin">Main selected hook skin by user</param>
    /// <returns><c>true</c> if the item has never been wore, <c>false</c> otherwise.</returns>
    protected abstract bool ShouldShowNewItem (HookSkins hookSkin);

}

}
