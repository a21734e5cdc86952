using peldador.Cydevex.Props;
using peldador.Cydevex.Snapshots;
using peldador.Utils;
using UnityEngine;

namespace peldador.Cydevex.Water
{
	public class WaterDecal : BaseAnimatorProp 
	{
		const int NUMBER_OF_DECALS = 5;

		private static Sprite[] sDecalSprites;

		private static Sprite[] DecalSprites
		{
			get { return sDecalSprites ?? (sDecalSprites =
				Resources.LoadAll("WaterDecals")
					.Select(obj => obj as Sprite)
					.Where(obj => obj != null)
				.ToArray()); }
		}

	    [Range(1, NUMBER_OF_DECALS)]
		[SerializeField] private int _selectedDecalIndex;

		private SpriteRenderer mSpriteRenderer;

		protected override Snapshot InternalAwake()
		{
			SelectSprite(UnityEngine.Random.Range(0, NUMBER_OF_DECALS));

			Snapshot snapshot = base.InternalAwake();

			snapshot.AddModules(new PlayAnimationSnapshot(Animator, "DecalAnimation", Random.Range(0f, 1f)));

			return snapshot;
		}

		protected override void InternalUpdate()
		{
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
