using peldador.Cydevex.Effects;
using peldador.Cydevex.Inventory;
using peldador.Cydevex.Inventory.Skins;
using peldador.Cydevex.Particles;
using peldador.Cydevex.Views;
using peldador.Cydevex.Views.LayerSystemViews;
using peldador.Cydevex.Weapons;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using System;
using UnityEngine;

namespace peldador.Cydevex.Objects
{
    /// <summary>
    /// Chest value that unlocks item e give a reward. Must be in a layer WHICH COLLIDES WITH SLASH.
    /// </summary>
    [RequireComponent(typeof(PausableBehaviour))]
    [RequireComponent(typeof(SlashReceiver))]
    [RequireComponent(typeof(HitTintApply))]
    [DisallowMultipleComponent]
    public class Chest : MonoBehaviour
    {
        #region Constants

        private const int CHEST_LIFE = 3;
        private const float TIME_TO_SHOW_ITEM_UNLOCKED_VIEW = 1f;

        #endregion Constants

        #region Serialized Fields

        [Header("Deixar em Default se não for o item a ser desbloqueado!")]
        [SerializeField]
        private MainCharacterSkins _mainCharacterSkin;

        [Header("Deixar em Default se não for o item a ser desbloqueado!")]
        [SerializeField]
        private FishingRodSkins _fishingRodSkin;

        [SerializeField]
        [Header("Deixar em Default se não for o item a ser desbloqueado!")]
        private HookSkins _hookSkin;

        [SerializeField]
        private SpriteRenderer _itemSpriteRenderer;

        [SerializeField]
        private Transform _chestOpeningExit;

        #endregion Serialized Fields

        #region Fields

        private HitTintApply mHitTintApplier;

        private Animator mAnimator;

        private object mItemToUnlock;

        private bool mIsUnlocked;

        private int mCurrentLife;

        private Action mUnlockAction;

        private SchedulePayload mShowItemUnlockedViewSchedule;

        #endregion Fields

        #region Events

        /// <summary>
        /// Dispared as soon as the chest is opened.
        /// </summary>
        public event ChestOpenedDelegate ChestOpened;

        #endregion Events

        #region Methods

        private void Awake()
        {
            PausableBehaviour pausableBehaviour = GetComponent<PausableBehaviour>();
            pausableBehaviour.PauseStateChanged += OnPauseStateChanged;

            SlashReceiver slashReceiver = GetComponent<SlashReceiver>();
            slashReceiver.ReceiveWithOnCollisionEnter += OnReceiveWithOnCollisionEnter;

            this.mHitTintApplier = GetComponent<HitTintApply>();

            this.mAnimator = GetComponentInChildren<Animator>();

            this.mItemToUnlock = GetItemToUnlock();

            this.mCurrentLife = CHEST_LIFE;

            this.Fill();
        }

        private void Fill()
        {
            this.mIsUnlocked = false;

            BaseSkin skinToUnlock = null;

            if (this.mItemToUnlock is MainCharacterSkins)
            {
                MainCharacterSkins unlockedCharacterSkin = (MainCharacterSkins)this.mItemToUnlock;
                this.mIsUnlocked = SaveManager.IsMainCharacterSkinUnlocked(unlockedCharacterSkin);

                skinToUnlock = SkinRetriever.GetMainCharacterSkin(unlockedCharacterSkin);
                mUnlockAction = () => ItemUnlockCentral.UnlockMainCharacterSkin(unlockedCharacterSkin);
            }
            else if (this.mItemToUnlock is FishingRodSkins)
            {
                FishingRodSkins unlockedFishingRodSkin = (FishingRodSkins)this.mItemToUnlock;
                this.mIsUnlocked = SaveManager.IsFishingRodSkinUnlocked(unlockedFishingRodSkin);

                skinToUnlock = SkinRetriever.GetFishingRodSkin(unlockedFishingRodSkin);
                mUnlockAction = () => ItemUnlockCentral.UnlockFishingRodSkin(unlockedFishingRodSkin);
            }
            else if (this.mItemToUnlock is HookSkins)
            {
                HookSkins unlockedHookSkin = (HookSkins)this.mItemToUnlock;
                this.mIsUnlocked = SaveManager.IsHookSkinUnlocked(unlockedHookSkin);

                skinToUnlock = SkinRetriever.GetHookSkin(unlockedHookSkin);
                mUnlockAction = () => ItemUnlockCentral.UnlockHookSkin(unlockedHookSkin);
            }
            else
            {
#if UNITY_EDITOR && LOG_MISSING_INFO
                throw new System.Exception("Abilidade ou Skin não se encaixa em item a liberar!");
#endif
            }

            this._itemSpriteRenderer.sprite = skinToUnlock.ChestSprite;

            this.mAnimator.Play(this.mIsUnlocked ? Animations.OpenedChest.ToString() : Animations.ClosedChest.ToString());

            if (mIsUnlocked)
            {
                GetComponent<TinyFishHighlightable_Chest>().OnChestIsAlreadyUnlocked();
            }
        }

        private object GetItemToUnlock()
        {
            if (this._mainCharacterSkin != MainCharacterSkins.Default)
            {
                return this._mainCharacterSkin;
            }
            else if (this._fishingRodSkin != FishingRodSkins.Default)
            {
                return this._fishingRodSkin;
            }
            else if (this._hookSkin != HookSkins.Default)
            {
                return this._hookSkin;
            }

            return null;
        }

        private void OnReceiveWithOnCollisionEnter(Collision collision, int damage)
        {
            if (!this.mIsUnlocked)
            {
                this.mCurrentLife -= damage;

                if (this.mCurrentLife <= 0)
                {
                    this.mIsUnlocked = true;
                    this.mAnimator.Play(Animations.OpeningChest.ToString());

                    mUnlockAction();
                    OnScreenController.Hide();

                    SoundManager.PlayChestDestroyed(transform.position);

                    var chestOpeningParticle = ParticleRetriever.GetParticle(ParticleAlias.ChestOpening);
                    chestOpeningParticle.transform.position = this._chestOpeningExit.position;
                    chestOpeningParticle.Restart();

                    if (this.ChestOpened != null)
                    {
                        ChestOpened(this);
                    }
                }
                else
                {
                    this.mAnimator.Play(Animations.Damage.ToString(), 0, 0);
                    SoundManager.PlayChestHit(transform.position);
                }
            }
        }

        private enum Animations
        {
            OpenedChest,
            OpeningChest,
            LoopOpenedChest,
            ClosedChest,
            Damage
        }

        private void OnOpeningAnimationEnded()
        {
            this.mShowItemUnlockedViewSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, ShowItemUnlockedView,
                1, TIME_TO_SHOW_ITEM_UNLOCKED_VIEW);
        }

        private void ShowItemUnlockedView()
        {
            ItemUnlockedDatapack datapack = new ItemUnlockedDatapack(this.mItemToUnlock);

            ItemUnlockedView itemUnlockedView = ViewLoader.Instance.LoadView(ViewsNames.ItemUnlockedView).GetComponent<ItemUnlockedView>();
            itemUnlockedView.Closed += OnItemUnlockedViewClosed;
            LayerManager.Instance.AddLayerOnTop(itemUnlockedView.gameObject, true, datapack, false, false, null);
        }

        private void OnItemUnlockedViewClosed(ItemUnlockedView view)
        {
            OnScreenController.Show();
            this.mAnimator.Play(Animations.OpenedChest.ToString());

            OnGlowFinished();
        }

        private void OnGlowFinished()
        {
        }

        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (this.mShowItemUnlockedViewSchedule != null)
            {
                this.mShowItemUnlockedViewSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

        private void OnDestroy()
        {
            if (this.mShowItemUnlockedViewSchedule != null)
            {
                this.mShowItemUnlockedViewSchedule.Stop();
            }
        }

        /// <summary>
        /// Called from Animation.
        /// </summary> 
        private void OnGlowStarted()
        {
            SoundManager.PlayChestGlow(transform.position);
        }

        public delegate void ChestOpenedDelegate(Chest chest);

        #endregion Methods
    }
}
