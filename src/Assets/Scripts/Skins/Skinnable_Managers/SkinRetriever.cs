/*
 * Turns a skin enum value into a Resources-relative path and loads the asset of the matching type.
 * The path is the skins folder, the category folder, the enum value's name and the suffix. For
 * example, HookSkins.Range becomes "Skins/Hook/RangeSkin". Renaming an enum member therefore
 * changes the asset path it loads. Resources.Load returns null when no asset of that type is at
 * the path.
 */
using peldador.Cydevex.Inventory.Skins.FishingRod;
using peldador.Cydevex.Inventory.Skins.Hook;
using peldador.Cydevex.Inventory.Skins.MainCharacter;
using UnityEngine;

namespace peldador.Cydevex.Inventory.Skins
{
  /// <summary>
  /// This class abstracts access to skin resources
  /// 
  /// The location of the resources follows the organization in 
  /// Resources/Skins/{SkinCategory}/{SkinName}Skin.asset
  /// e.g: Resources/Skins/Hook/DefaultSkin.asset
  /// </summary>
  public static class SkinRetriever
  {
    #region Constants

    /// <summary>
    /// These constants make up every path segment. Each one must match a real folder or file-name
    /// part under a Resources folder.
    /// </summary>
    private const string SKINS_FOLDER = "Skins";
    private const string MAIN_CHARACTER_SKINS_FOLDER = "MainCharacter";
    private const string HOOK_SKINS_FOLDER = "Hook";
    private const string FISHING_ROD_FOLDER = "FishingRod";
    private const string SKIN_SUFFIX = "Skin";

    #endregion


    #region Static methods

		/// <summary>
		/// Shared first segment with its trailing slash, so each category method only adds its own
		/// folder and file name.
		/// </summary>
		private static string GetSkinsFolderPart() {
			return SKINS_FOLDER + "/";
		}

		/// <summary>
		/// For example, MainCharacterSkins.Armor gives "Skins/MainCharacter/ArmorSkin".
		/// </summary>
		public static MainCharacterSkin GetMainCharacterSkin(MainCharacterSkins mainCharacterSkin) {
			string skinResourcePath = 
				GetSkinsFolderPart()
				+ MAIN_CHARACTER_SKINS_FOLDER + "/"
				+ mainCharacterSkin.ToString()
				+ SKIN_SUFFIX;
			return Resources.Load<MainCharacterSkin> (skinResourcePath);
		}

		public static HookSkin GetHookSkin(HookSkins hookSkin) {
			string skinResourcePath = 
				GetSkinsFolderPart()
				+ HOOK_SKINS_FOLDER + "/"
				+ hookSkin.ToString() 
				+ SKIN_SUFFIX;
      return Resources.Load<HookSkin>(skinResourcePath);
    }

		/// <summary>
		/// Same pattern as the other two methods, using the FishingRod folder.
		/// </summary>
		public static FishingRodSkin GetFishingRodSkin(FishingRodSkins fishingRodSkin)
    {
			string skinResourcePath = 
				GetSkinsFolderPart()
				+ FISHING_ROD_FOLDER + "/" 
				+ fishingRodSkin.ToString() 
				+ SKIN_SUFFIX;
      return Resources.Load<FishingRodSkin>(skinResourcePath);
    }

    #endregion
  }
}
