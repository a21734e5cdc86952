using System;
using System.Collections.Generic;
using peldador.Utils;
using UnityEngine;

#pragma warning disable 0649

namespace peldador.Cydevex.Views.LayerSystemViews {

/// <summary>
/// Details container encapsulates all skin details references to maintain only one representation of
/// all details.
/// </summary>
public class DetailsContainer : MonoBehaviour {

#pragma warning restore 0649

    /// <summary>
    /// Each map is keyed by enum value and filled once in Awake from child components. After that
    /// it is only read.
    /// </summary>
    private Dictionary<MainCharacterSkins, SkinDetails> mSkinRecipes = new Dictionary<MainCharacterSkins, SkinDetails>();
    private Dictionary<HookSkins, HookDetails> mHookRecipes = new Dictionary<HookSkins, HookDetails>();
    private Dictionary<FishingRodSkins, FishingRodDetails> mFishingRodRecipes = new Dictionary<FishingRodSkins, FishingRodDetails>();

    // Performs initializations
    void Awake () {
        // Initialize main character skin recipes.
        foreach (var skinDetails in GetComponentsInChildren <SkinDetails>()) {
            MainCharacterSkins targetSkin = skinDetails.TargetSkin;
            // The indexer overwrites instead of throwing. If two children share a TargetSkin, the
            // one found later by GetComponentsInChildren replaces the earlier one.
            mSkinRecipes [targetSkin] = skinDetails;
        }

        // Initialize hook skin recipes.
        foreach (var hookDetails in GetComponentsInChildren <HookDetails>()) {
            HookSkins targetSkin = hookDetails.TargetSkin;
            mHookRecipes [targetSkin] = hookDetails;
        }

        // Initialize fishing rod recipes.
        foreach (var fishingRodDetails in GetComponentsInChildren <FishingRodDetails>()) {
            FishingRodSkins targetSkin = fishingRodDetails.TargetSkin;
            mFishingRodRecipes [targetSkin] = fishingRodDetails;
        }

        // Maintain this assertion for designers.
        foreach (var targetSkin in Enum.GetValues(typeof (MainCharacterSkins)).Cast<MainCharacterSkins>()) {
            Debug.Assert(mSkinRecipes.ContainsKey(targetSkin), "mSkinRecipes must contain all values in MainCharacterSkins enum! No detail found for value: " + targetSkin);
        }

        foreach (var targetSkin in Enum.GetValues(typeof (HookSkins)).Cast<HookSkins>()) {
            Debug.Assert(mHookRecipes.ContainsKey(targetSkin), "mHookRecipes must contain all values in HookSkins enum! No detail found for value: " + targetSkin);
        }

        foreach (var targetSkin in Enum.GetValues(typeof (FishingRodSkins)).Cast<FishingRodSkins>()) {
            Debug.Assert(mFishingRodRecipes.ContainsKey (targetSkin), "mFishingRodRecipes must contain all values in FishingRodSkins enum! No detail found for value: " + targetSkin);
        }
    }

    /// <summary>
    /// Gets the skin recipe (skin details) for a given character.
    /// </summary>
    /// <param name="mainCharacterSkin">Main character skin to retrieve recipe.</param>
    /// <returns>Retrieved skin details.</returns>
    public SkinDetails GetSkinRecipe (MainCharacterSkins mainCharacterSkin) {
        // Throws KeyNotFoundException when no child SkinDetails targets this value.
        return mSkinRecipes [mainCharacterSkin];
    }

    /// <summary>
    /// Gets the hook skin recipe (hook details) for a given hook skin.
    /// </summary>
    /// <param name="hookSkin">Hook skin to retrieve recipe.</param>
    /// <returns>Retrieved hook recipe.</returns>
    public HookDetails GetHookRecipe (HookSkins hookSkin) {
        return mHookRecipes [hookSkin];
    }

    /// <summary>
    /// Gets the fishing rod skin recipe (fishing rod details) for a given fishing rod skin.
    /// </summary>
    /// <param name="fishingRodSkin">Fishing rod skin to retrieve recipe.</param>
    /// <returns>Retrieved fishing rod recipe.</returns>
    public FishingRodDetails GetFishingRodRecipe (FishingRodSkins fishingRodSkin) {
        return mFishingRodRecipes [fishingRodSkin];
    }

}

}
