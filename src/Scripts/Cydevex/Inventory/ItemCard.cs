using System;
using peldador.Utils;
using UnityEngine;

#pragma warning disable 0649

namespace peldador.Cydevex.Views.LayerSystemViews {

/// <summary>
/// Base item card view which shows a title, description and icon to communicate an item.
/// </summary>
public class ItemCard : BaseItemCard {
    
    /// <summary>
    /// Default constructor.
    /// </summary>
    public ItemCard() {
    }
    
    /// <summary>
    /// Retrieves the item meta data.
    /// </summary>
    /// <returns><c>true</c> if any main character skin has not been visualized yet, <c>false</c> otherwise.</returns>
    /// <param name="mainCharacterSkin">Main character skin to verify.</param>
    protected override bool ShouldShowNewItem (MainCharacterSkins mainCharacterSkin) {

        // The argument is ignored. The icon shows while any value of the enum is still
        // unvisualized, so every card of this category gets the same answer. An empty enum yields
        // false.
        foreach (var skin in Enum.GetValues (typeof (MainCharacterSkins)).Cast <MainCharacterSkins> ()) {
            if (!SaveManager.IsMainCharacterSkinVisualized(skin)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Retrieves the item meta data.
    /// </summary>
    /// <returns><c>true</c> if any fishing rod skin has not been visualized yet, <c>false</c> otherwise.</returns>
    /// <param name="fishingRodSkin">Fishing rod to verify.</param>
    protected override bool ShouldShowNewItem (FishingRodSkins fishingRodSkin) {

        // Same rule for fishing rods: true on the first unvisualized value, whatever rod was
        // passed.
        foreach (var skin in Enum.GetValues (typeof (FishingRodSkins)).Cast <FishingRodSkins> ()) {
            if (!SaveManager.IsFishingRodSkinVisualized(skin)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Retrieves if a hook has been visualized before.
    /// </summary>
    /// <returns><c>true</c> if any hook skin has not been visualized yet, <c>false</c> otherwise.</returns>
    protected override bool ShouldShowNewItem (HookSkins hookSkin) {

        // Same rule for hooks: true on the first unvisualized value, whatever hook was passed.
        foreach (var skin in Enum.GetValues (typeof (HookSkins)).Cast <HookSkins> ()) {
            if (!SaveManager.IsHookSkinVisualized(skin)) {
                return true;
            }
        }

        return false;
    }
}

}
