/*
 * Runs repeating or limited-count callbacks on three timelines: a per-frame list, a fixed-step
 * list and a list driven by unscaled time. Create builds a persistent scene object and hands its
 * bridge component Update and FixedUpdate, which pass elapsed time into RunUpdates for the
 * matching list. Schedule adds a SchedulePayload to one list, while pause, reset and removal calls
 * find payloads in all three lists by action equality. Removal is deferred: payloads are only
 * marked, then dropped on their list's next tick.
 */
namespace peldador.Utils
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public static class GameTimeScheduler
	{
		public enum ScheduleType
		{
			Normal,
			FixedUpdate,
			TimeScaleIndependent,
		}

		/// <summary>
		/// Pauses all three lists at once by disabling the bridge component. Create must run first,
		/// since the behaviour field is only assigned there.
		/// </summary>
		public static Boolean IsPaused
		{
			get
			{
				return (!sSchedulerBehaviour.enabled);
			}
			set
			{
				sSchedulerBehaviour.enabled = !value;
			}
		}

		private static GameObjectBridgeBehaviour sSchedulerBehaviour;
		private static List<SchedulePayload> sFixedUpdateSchedules;
		private static List<SchedulePayload> sUpdateSchedules;
		private static List<SchedulePayload> sTimeScaleIndependentSchedules;

		static GameTimeScheduler()
		{
			sFixedUpdateSchedules = new List<SchedulePayload>();
			sUpdateSchedules = new List<SchedulePayload>();
			sTimeScaleIndependentSchedules = new List<SchedulePayload>();
		}

		public static void Create()
		{
			GameObject lContainer = new GameObject(
				"GameScheduler",
				typeof(GameObjectBridgeBehaviour)
			);
			lContainer.isStatic = true;
			UnityEngine.Object.DontDestroyOnLoad(lContainer);

			sSchedulerBehaviour = lContainer.GetComponent<GameObjectBridgeBehaviour>();
			sSchedulerBehaviour.Initialize(Update, FixedUpdate);
		}

		/// <summary>
		/// Returns true when any list holds a payload with an equal action. That includes paused
		/// payloads and ones already marked by RemoveAll but not yet dropped on a tick.
		/// </summary>
		public static Boolean IsRunning(Action action)
		{
			SchedulePayload[] lResult;

			lResult = GetPayload(ScheduleType.Normal)
				.Where(payload => payload.Action.Equals(action))
				.ToArray();
			if (lResult.Length > 0)
			{
				return true;
			}

			lResult = GetPayload(ScheduleType.FixedUpdate)
				.Where(payload => payload.Action.Equals(action))
				.ToArray();
			if (lResult.Length > 0)
			{
				return true;
			}

			lResult = GetPayload(ScheduleType.TimeScaleIndependent)
				.Where(payload => payload.Action.Equals(action))
				.ToArray();
			if (lResult.Length > 0)
			{
				return true;
			}

			return false;
		}

		public static void SetPause(Action action, Boolean isPaused)
		{
			GetPayload(ScheduleType.Normal)
				.Where(payload => payload.Action.Equals(action))
				.ForEach(payload => payload.Paused = isPaused);

			GetPayload(ScheduleType.FixedUpdate)
				.Where(payload => payload.Action.Equals(action))
				.ForEach(payload => payload.Paused = isPaused);

			GetPayload(ScheduleType.TimeScaleIndependent)
				.Where(payload => payload.Action.Equals(action))
				.ForEach(payload => payload.Paused = isPaused);
		}

		/// <summary>
		/// Zeroes the accumulated time of matching payloads, so their next call is a full interval
		/// away.
		/// </summary>
		public static void Reset(Action action)
		{
			GetPayload(ScheduleType.Normal)
				.Where(payload => payload.Action.Equals(action))
				.ForEach(payload => payload.Reset());

			GetPayload(ScheduleType.FixedUpdate)
				.Where(payload => payload.Action.Equals(action))
				.ForEach(payload => payload.Reset());

			GetPayload(ScheduleType.TimeScaleIndependent)
				.Where(payload => payload.Action.Equals(action))
				.ForEach(payload => payload.Reset());
		}

		public static SchedulePayload Schedule(
			ScheduleType scheduleType,
			Action action,
			Single interval
		)
		{
			return Schedule(scheduleType, action, Constants.INFINITY_NUMBER_OF_TIMES_TO_CALL, interval);
		}

		public static SchedulePayload Schedule(
			ScheduleType scheduleType,
			Action action,
			UInt32 numberOfTimesToCall,
			Single interval
		)
		{
			SchedulePayload lPayload = new SchedulePayload(action, numberOfTimesToCall, interval);

			// A single call with no delay runs immediately and is never queued. The returned
			// payload then sits in no list, so pausing or removing it has no effect.
			if (numberOfTimesToCall == 1 && interval == 0)
			{
				action.Invoke();
			}
			else
			{
				GetPayload(scheduleType).Add(lPayload);
			}

			return lPayload;
		}

		/// <summary>
		/// Only marks matching payloads; each is dropped, without a further call, the next time its
		/// list runs.
		/// </summary>
		public static void RemoveAll(Action action)
		{
			MarkToDelete(ScheduleType.FixedUpdate, action);
			MarkToDelete(ScheduleType.Normal, action);
			MarkToDelete(ScheduleType.TimeScaleIndependent, action);
		}

		internal static void Update(Single aTime)
		{
			RunUpdates(ScheduleType.Normal, aTime);
			// This list ignores the passed time and uses Unity's unscaled frame delta, so it keeps
			// advancing when the time scale changes.
			RunUpdates(ScheduleType.TimeScaleIndependent, Time.unscaledDeltaTime);
		}

		internal static void FixedUpdate(Single aTime)
		{
			RunUpdates(ScheduleType.FixedUpdate, aTime);
		}

		private static List<SchedulePayload> GetPayload(ScheduleType aScheduleType)
		{
			List<SchedulePayload> lPayload = null;
			switch (aScheduleType)
			{
				case ScheduleType.Normal:
					lPayload = sUpdateSchedules;
					break;
				case ScheduleType.FixedUpdate:
					lPayload = sFixedUpdateSchedules;
					break;
				case ScheduleType.TimeScaleIndependent:
					lPayload = sTimeScaleIndependentSchedules;
					break;
				default:
					break;
			}
			return lPayload;
		}

		private static void MarkToDelete(ScheduleType aScheduleType, Action aAction)
		{
			List<SchedulePayload> lPayload = GetPayload(aScheduleType);

			IEnumerable<SchedulePayload> lPayloadToRemove = lPayload.FindAll(
								lPayload_ => lPayload_.Action.Equals(aAction)
							);
			foreach (SchedulePayload lToRemove in lPayloadToRemove)
			{
				lToRemove.Stop();
			}
		}

		private static void RunUpdates(ScheduleType aScheduleType, Single aTime)
		{
			List<SchedulePayload> lPayloadList = GetPayload(aScheduleType);
			// Iterating a copy lets actions schedule or remove entries while the loop runs;
			// finished payloads are collected and removed afterwards.
			List<SchedulePayload> lClonedPayloadList = new List<SchedulePayload>(lPayloadList);
			List<SchedulePayload> lPayloadToRemove = new List<SchedulePayload>();

			foreach (SchedulePayload lPayload in lClonedPayloadList)
			{
				// Marked payloads are dropped without a call. Paused payloads short-circuit before
				// NeedsToCall, so they gain no time while paused. Otherwise, a call that reaches
				// the payload's count marks it for removal.
				if (lPayload.NeedsToRemove || (
						!lPayload.Paused
						&& lPayload.NeedsToCall(aTime)
						&& lPayload.Invoke()))
				{
					lPayloadToRemove.Add(lPayload);
				}
			}

			foreach (SchedulePayload lToRemove in lPayloadToRemove)
			{
				lPayloadList.Remove(lToRemove);
			}
		}
	}
}
