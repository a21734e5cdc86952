using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Water
{
	public class OverviewMapWaterDecal : MonoBehaviour 
	{
		const int NUMBER_OF_DECALS = 5;

		private static Sprite[] sDecalSprites;

		private static Sprite[] DecalSprites
		{
			get { return sDecalSprites ?? (sDecalSprites =
                Resources.LoadAll("WaterDecals")
					.Select(obj => obj as Sprite)
					.Where(obj => obj != null).ToArray()); }
		}

	    [Range(1, NUMBER_OF_DECALS)]
		[SerializeField] private int _selectedDecalIndex;

		private SpriteRenderer mSpriteRenderer;

		void Awake()
		{
			SelectSprite(UnityEngine.Random.Range(0, NUMBER_OF_DECALS));

			GetComponentInChildren<Animator>().speed = 0.75f;
			GetComponentInChildren<Animator>().Play("DecalAnimation", 0, UnityEngine.Random.Range(0f, 1f));
		}

		#if UNITY_EDITOR

		void OnValidate()
		{
			SelectSprite(_selectedDecalIndex - 1);
		}

		#endif

		private void SelectSprite(int index)
		{
			mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
			mSpriteRenderer.sprite = DecalSprites[index];
		}

	}
}
