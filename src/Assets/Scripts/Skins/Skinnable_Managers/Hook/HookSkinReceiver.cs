/*
 * Puts the selected hook skin's main sprite on one SpriteRenderer. On the first request it loads
 * the skin for every HookSkins value into a dictionary. After that, each request only indexes that
 * dictionary with the inventory's selected hook skin.
 */
using peldador.Cydevex.Inventory.Skins.Hook;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Inventory.Skins.Hook
{
	public class HookSkinReceiver : BaseSkinReceiver<HookSkin>
	{
		#region Unity Inspector variables

		[SerializeField]
		private SpriteRenderer _hookSprite;

		#endregion


		#region BaseSkinReceiver implementation

		protected override void ApplySkin(HookSkin skin)
		{
			_hookSprite.sprite = skin.MainSprite;

		}

		protected override HookSkin GetSkin()
		{
			TryBufferSkins();
			// Resources.Load returns null for a missing asset, so a HookSkins value without a
			// matching asset is buffered as null.
			return mSkinsBuffer[InventoryManager.Datasource.SelectedHookSkin];
		}

		#endregion


		#region Private instance variables

		private Dictionary<HookSkins, HookSkin> mSkinsBuffer;

		#endregion

		/// <summary>
		/// Public, so callers can fill the buffer before the first GetSkin call. Once the buffer
		/// exists, later calls do nothing, so skin assets are read from Resources only once per
		/// receiver.
		/// </summary>
		public void TryBufferSkins()
		{
			if (mSkinsBuffer == null)
			{
				mSkinsBuffer = new Dictionary<HookSkins, HookSkin>();

				foreach (HookSkins hookSkin in Enum.GetValues(typeof(HookSkins)))
					mSkinsBuffer[hookSkin] = SkinRetriever.GetHookSkin(hookSkin);
			}
		}
	}
}
