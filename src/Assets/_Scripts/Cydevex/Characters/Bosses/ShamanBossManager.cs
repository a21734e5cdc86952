/*
 * Runs a loop for each shaman in play. Move walks it round the clock of configured place angles,
 * the walk's end stores its new place and calls Act, and Act starts an attack or, for the original
 * alone, a multiplication. The shaman's ActionEnded event then calls Move again. Each timed step
 * goes through Animate, which tracks one animation per shaman for Remove and pausing.
 * Multiplication adds copies at the other places through Add, and a hit on the original makes
 * every copy disappear.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using peldador.Cydevex.Configurations;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;
using UnityEngine;

#endregion

namespace peldador.Cydevex.Characters.Bosses
{
	/// <summary>
	/// Drives the shaman's fight, from its start to the shaman's death: each shaman in play (the shaman and its copies)
	/// walks round the clock between its places and then makes one action; the shaman, alone, multiplies into copies.
	/// </summary>
	public class ShamanBossManager
	{
		#region Instance Methods

		public ShamanBossManager(ShamanBoss shaman)
		{
			mShaman = shaman;
			mShaman.Death += OnDeath;
			mShaman.HitTook += OnHitTook;
			mShaman.MultiplicationStarted += OnMultiplicationStarted;
			mShaman.MultiplicationEnded += OnMultiplicationEnded;
		}

		/// <summary>
		/// The original's current position becomes the clock centre. Add sets its place index
		/// before Move reads it.
		/// </summary>
		public void Start()
		{
			mShaman.CentralPosition = mShaman.Position;
			mShaman.CurrentClockAngleInRadians = Configuration.PlacesInRadians[0];

			Add(mShaman, 0);
			Move(mShaman);
		}

		private void Add(ShamanBoss shaman, int placeIndex)
		{
			mShamans.Add(shaman);
			mPlaceIndices[shaman] = placeIndex;

			shaman.ActionEnded += OnActionEnded;
			shaman.DisappearanceStarted += Remove;
			shaman.DisappearanceEnded += OnDisappearanceEnded;
			shaman.PausableBehaviour.PauseStateChanged += pausableBehaviour => OnPauseStateChanged(shaman, pausableBehaviour);
		}

		/// <summary>
		/// Takes the shaman out of play, so OnActionEnded no longer moves it, and stops its tracked
		/// animation.
		/// </summary>
		private void Remove(ShamanBoss shaman)
		{
			mShamans.Remove(shaman);

			AbstractCodeAnimation animation;
			if (mAnimations.TryGetValue(shaman, out animation))
			{
				CodeAnimationManager.Instance.StopAndRemoveAnimation(animation);
			}
		}

		private void Move(ShamanBoss shaman)
		{
			var places = Configuration.PlacesInRadians;

			// mClockMovementWay is shared by all shamans, so a flip drawn here also turns every
			// later Move of the others.
			if (UnityEngine.Random.Range(0f, 1f) <= Configuration.ChanceToChangeClockMovementWay)
			{
				mClockMovementWay = -mClockMovementWay;
			}

			var quadrants = DrawQuadrants();
			var startPlaceIndex = mPlaceIndices[shaman];
			var placeIndex = startPlaceIndex;
			var offsetInRadians = 0f;

			for (var i = 0; i < quadrants; i++)
			{
				// Wraps the index both ways: with 4 places, index 0 and way -1 give (0 - 1 + 4) %
				// 4 = 3.
				var nextPlaceIndex = (placeIndex + mClockMovementWay + places.Length) % places.Length;
				// Multiplying by the way both inside and outside NormalizeAngleInRadians measures
				// each step in the travel direction, then restores the travel sign before adding
				// it.
				offsetInRadians += mClockMovementWay * (mClockMovementWay * (places[nextPlaceIndex] - places[placeIndex])).NormalizeAngleInRadians();
				placeIndex = nextPlaceIndex;
			}

			var movement = new ShamanBossAngleMovementData(places[startPlaceIndex], offsetInRadians, startPlaceIndex, placeIndex);

			shaman.StateMachine.SetState(ShamanBossStates.WALKING_AROUND);

			Animate(shaman,
					new ValueAnimation(Configuration.TimeToTravelAQuadrant * quadrants, movement.StartingAngleInRadians,
									   movement.StartingAngleInRadians + movement.OffsetInRadians, angle => shaman.CurrentClockAngleInRadians = angle),
					() =>
					{
						mPlaceIndices[shaman] = movement.FinalPlaceIndex;
						Act(shaman);
					});
		}

		private void Act(ShamanBoss shaman)
		{
			var attacksChance = Configuration.RangedAttackChance + Configuration.AreaAttackChance;
			// Only the original may multiply, only while it is alone, and only after
			// MinAttacksBeforeMultiply of its attacks since the last multiplication.
			var canMultiply = !shaman.IsCopy && mShamans.Count == 1 && mAttacksSinceMultiplication >= Configuration.MinAttacksBeforeMultiply;
			// The draw spans the attack chances, plus the multiplication chance when allowed. For
			// example, ranged 0.4, area 0.4 and multiply 0.2 give a range of 0 to 1, where 0.3 is
			// ranged, 0.6 is area and 0.9 is multiplication.
			var draw = UnityEngine.Random.Range(0f, attacksChance + (canMultiply ? Configuration.MultiplicationChance : 0f));

			if (canMultiply && (draw > attacksChance || mAttacksSinceMultiplication >= Configuration.MaxAttacksBeforeMultiply))
			{
				mAttacksSinceMultiplication = 0;
				shaman.StartMultiplication();
				return;
			}

			// Copies' attacks do not count toward the next multiplication.
			if (!shaman.IsCopy)
			{
				mAttacksSinceMultiplication++;
			}

			if (draw <= Configuration.RangedAttackChance)
			{
				// The projectile count is looked up by the number of shamans in play, so the array
				// needs an entry at every count that can occur.
				shaman.FireProjectiles(mShaman.RangedAttackConfiguration.MaximumNumberOfProjectilesToShotPerNumberOfBosses[mShamans.Count]);
			}
			else
			{
				shaman.MakeAreaAttack();
			}
		}

		/// <summary>
		/// Walks ChanceToMoveNQuadrants in enumeration order, subtracting each chance from a draw
		/// in 0..1 and returning the key at which the draw drops to 0 or below. For example, {1:
		/// 0.5, 2: 0.3, 3: 0.2} with draw 0.7 leaves 0.2, then -0.1, so it returns 2. Chances
		/// summing below the draw return the last key, and an empty table returns 0.
		/// </summary>
		private int DrawQuadrants()
		{
			var draw = UnityEngine.Random.Range(0f, 1f);
			var quadrants = 0;

			foreach (var chance in Configuration.ChanceToMoveNQuadrants)
			{
				quadrants = chance.Key;
				draw -= chance.Value;

				if (draw <= 0)
				{
					break;
				}
			}

			return quadrants;
		}

		private void GoToPlace(ShamanBoss shaman)
		{
			var place = shaman.CentralPosition + Configuration.PlacesInRadians[mPlaceIndices[shaman]].Build3DDirection() * Configuration.Radius;

			Animate(shaman,
					new GameobjectPositionAnimation(new[] { Configuration.TimeToGoToClockPositionInMultiplication }, new ValueType[] { place }, shaman.Position, false),
					() => Animate(shaman,
								  new ValueAnimation(Configuration.TimeToDescendInMultiplication, shaman.YLocalPosition, 0f, y => shaman.YLocalPosition = y),
								  () =>
								  {
									  shaman.UseMultiplicationShadow = false;
									  shaman.ApplyMultiplicationPosDelay();
								  }));
		}

		/// <summary>
		/// endAction runs only when the animation was not stopped abruptly, so stopping an
		/// animation ends its chain. The new animation replaces the tracked one, which keeps each
		/// chained step pausable and stoppable.
		/// </summary>
		private void Animate(ShamanBoss shaman, AbstractCodeAnimation animation, Action endAction)
		{
			animation.AnimationEnded += (sender, e) =>
			{
				if (!e.StoppedAbruptly)
				{
					endAction();
				}
			};

			mAnimations[shaman] = animation;
			CodeAnimationManager.Instance.ActivateAnimation(animation, new object[] { shaman.gameObject });
		}

		/// <summary>
		/// Copies taken out by disappearance, and the dead original, are no longer in mShamans and
		/// are not moved.
		/// </summary>
		private void OnActionEnded(ShamanBoss shaman)
		{
			if (mShamans.Contains(shaman))
			{
				Move(shaman);
			}
		}

		private void OnMultiplicationStarted(ShamanBoss shaman)
		{
			shaman.UseMultiplicationShadow = true;

			Animate(shaman,
					new ValueAnimation(Configuration.TimeToClimbInMultiplication, shaman.YLocalPosition, Configuration.MultiplicationYPosition, y => shaman.YLocalPosition = y),
					() => Animate(shaman,
								  new GameobjectPositionAnimation(new[] { Configuration.TimeToGoToCenterInMultiplication }, new ValueType[] { shaman.CentralPosition }, shaman.Position, false),
								  shaman.PlayMultiplicationAnimation));
		}

		/// <summary>
		/// Clones the original into every place except its own, then sends every shaman, original
		/// included, to its place. For example, 4 places with the original at 2 give copies at 0, 1
		/// and 3.
		/// </summary>
		private void OnMultiplicationEnded(ShamanBoss shaman)
		{
			for (var placeIndex = 0; placeIndex < Configuration.PlacesInRadians.Length; placeIndex++)
			{
				if (placeIndex != mPlaceIndices[shaman])
				{
					var copy = UnityEngine.Object.Instantiate(shaman);
					copy.IsCopy = true;
					copy.CentralPosition = shaman.CentralPosition;
					copy.SetMultiplicationState();

					Add(copy, placeIndex);
				}
			}

			foreach (var each in mShamans)
			{
				GoToPlace(each);
			}
		}

		/// <summary>
		/// Iterates a snapshot, because Remove, wired to DisappearanceStarted, can shrink mShamans
		/// during the loop.
		/// </summary>
		private void OnHitTook(ShamanBoss shaman)
		{
			foreach (var copy in mShamans.ToArray())
			{
				if (copy.IsCopy)
				{
					copy.Disappear();
				}
			}
		}

		private void OnDisappearanceEnded(ShamanBoss shaman)
		{
			UnityEngine.Object.Destroy(shaman.gameObject);
		}

		private void OnPauseStateChanged(ShamanBoss shaman, PausableBehaviour pausableBehaviour)
		{
			AbstractCodeAnimation animation;
			if (mAnimations.TryGetValue(shaman, out animation))
			{
				if (pausableBehaviour.IsPaused)
				{
					CodeAnimationManager.Instance.PauseAnimation(animation);
				}
				else
				{
					CodeAnimationManager.Instance.ResumeAnimation(animation);
				}
			}
		}

		private void OnDeath(Character character)
		{
			Remove(mShaman);
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// Lerps a value of the shamans that the position and scale animations do not reach (clock angle, height).
		/// </summary>
		private class ValueAnimation : AbstractCodeAnimation
		{
			public ValueAnimation(float time, float initialValue, float finalValue, Action<float> setter)
				: base(new[] { time }, new ValueType[] { finalValue }, initialValue, false)
			{
				mSetter = setter;
			}

			protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
			{
				mSetter(Mathf.Lerp((float)fromValue, (float)toValue, normalizedTime));
			}

			/// <summary>
			/// Left empty because the setter already targets its shaman, so the activation objects
			/// are not needed.
			/// </summary>
			protected override void OnActivateAnimation(object[] objs)
			{
			}

			private readonly Action<float> mSetter;
		}

		#endregion

		#region Properties

		private ShamanBossConfiguration Configuration
		{
			get
			{
				return mShaman.Configuration;
			}
		}

		#endregion

		#region Fields

		private readonly ShamanBoss mShaman;

		private readonly List<ShamanBoss> mShamans = new List<ShamanBoss>();

		private readonly Dictionary<ShamanBoss, int> mPlaceIndices = new Dictionary<ShamanBoss, int>();

		private readonly Dictionary<ShamanBoss, AbstractCodeAnimation> mAnimations = new Dictionary<ShamanBoss, AbstractCodeAnimation>();

		/// <summary>
		/// Clock direction, +1 or -1, shared by every shaman.
		/// </summary>
		private int mClockMovementWay = 1;

		private int mAttacksSinceMultiplication;

		#endregion
	}
}
