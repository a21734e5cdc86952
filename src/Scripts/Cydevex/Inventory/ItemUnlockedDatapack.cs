using System;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews {

/// <summary>
/// Contains data to be transported to the ItemUnlocked view.
/// </summary>
public class ItemUnlockedDatapack {
    /// <summary>
    /// Expected to hold a boxed MainCharacterSkins, HookSkins or FishingRodSkins. ItemUnlockedView
    /// sends any other type, including null, to Assert.ShouldNeverHappen.
    /// </summary>
    private object _mUnlockedItemAlias;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemUnlockedDatapack"/> class.
    /// </summary>
    /// <param name="unlockedItemAlias">Unlocked item.</param>
    public ItemUnlockedDatapack (object unlockedItemAlias) {
        this._mUnlockedItemAlias = unlockedItemAlias;
    }

    /// <value>
    /// Unlocked item value. In this alias will be found <see cref="MainCharacterSkins"/>, <see cref="HookSkins"/> or 
    /// <see cref="FishingRodSkins"/> values in Type unsafe schema.
    /// </value>
    public object UnlockedItemAlias {
        get {
            return _mUnlockedItemAlias;
        }
    }
}

}
