/*
 * Draws the main character's life as a row of hearts, one for each point of StartingLife. Hearts
 * are full up to CurrentLife. The serialized heart serves as the first entry and as the template
 * for cloning the rest. mCreatedHearts holds all hearts in row order. mFullHearts holds the full
 * ones, which form a leading prefix, so life changes empty or refill hearts at the boundary. An
 * equipment change rebuilds the whole row.
 */
using peldador.Cydevex.Characters;
using peldador.Cydevex.Inventory;
using peldador.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Cydevex.Views
{
	public class HeartContainer : MonoBehaviour
	{
		[SerializeField] Heart _heart;
		[SerializeField] int _spacingBetweenItems;

		Vector2 mCorrectSize;
		List<Heart> mCreatedHearts = new List<Heart>();
		List<Heart> mFullHearts = new List<Heart>();

		void Awake()
		{
			MainCharacter.Instance.LifeChanged += OnMainCharacterLifeChanged;
			InventoryManager.EquipChanged += OnInventoryManagerEquipChanged;
		}

		void OnInventoryManagerEquipChanged()
		{
			Refresh();
		}

		void Start()
		{
			// The template's size is captured before cloning and reapplied to every heart, so all
			// hearts match it.
			mCorrectSize = _heart.Size;
			CreateHearts();
		}

		void ClearHearts()
		{
			// The template heart is kept and not destroyed because CreateHearts reuses it as entry
			// 0.
			foreach (var heart in mCreatedHearts.Except(_heart))
			{
				Destroy(heart.gameObject);
			}
			mCreatedHearts.Clear();
			mFullHearts.Clear();
		}

		void CreateHearts()
		{
			var mainCharacter = MainCharacter.Instance;
			var maxItems = mainCharacter.Configuration.StartingLife;
			var remainingLives = mainCharacter.CurrentLife;

			for (int i = 0; i < maxItems; i++)
			{
				Heart heart;
				if(i == 0)
				{
					heart = _heart;
				}
				else
				{
					heart = Instantiate(_heart);
					heart.name = _heart.name + i;
				}
				// For example, StartingLife 5 and CurrentLife 3 make hearts 0 to 2 full and hearts
				// 3 and 4 empty.
				var isFull = i < remainingLives;

				heart.transform.SetParent(transform);
				// Hearts are laid out left to right; a width of 40 and spacing of 10 put them at x
				// = 0, 50, 100.
				heart.Position = new Vector2((_heart.Width + _spacingBetweenItems) * i, 0);
				heart.IsFull = isFull;
				heart.RefreshSprite();
				heart.Size = mCorrectSize;

				mCreatedHearts.Add(heart);
				if (isFull)
				{
					mFullHearts.Add(heart);
				}
			}
		}

		void OnMainCharacterLifeChanged(Character character)
		{
			// For example, with 3 full hearts and life dropping to 1, the two last full hearts are
			// emptied.
			if (mFullHearts.Count > character.CurrentLife)
			{
				RemoveHearts(mFullHearts.Count - character.CurrentLife);
			}
			else if (character.CurrentLife > mFullHearts.Count)
			{
				AddHearts(character.CurrentLife - mFullHearts.Count);
			}
		}

		void RemoveHearts(int number)
		{
			// Hearts are collected first and removed afterwards so the indices computed from
			// mFullHearts.Count stay valid during the loop.
			var heartsToRemove = new List<Heart>();
			for (int i = 0; i < number; i++)
			{
				var heart = mFullHearts[mFullHearts.Count - 1 - i];
				heart.Lose();
				heartsToRemove.Add(heart);
			}
			heartsToRemove.ForEach(heart =>
			{
				mFullHearts.Remove(heart);
			});
		}

		void AddHearts(int number)
		{
			var heartsToAdd = new List<Heart>();
			for (int i = 0; i < number; i++)
			{
				// Because full hearts form a prefix, the next hearts to refill follow them
				// directly. CurrentLife above the number of created hearts would index past the
				// list.
				var heart = mCreatedHearts[mFullHearts.Count + i];
				heart.Recover();
				heartsToAdd.Add(heart);
			}
			heartsToAdd.ForEach(heart =>
			{
				mFullHearts.Add(heart);
			});
		}

		void OnDestroy()
		{
			MainCharacter.Instance.LifeChanged -= OnMainCharacterLifeChanged;
			InventoryManager.EquipChanged -= OnInventoryManagerEquipChanged;
		}

		public void Refresh()
		{
			ClearHearts();
			CreateHearts();
		}
	}
}
