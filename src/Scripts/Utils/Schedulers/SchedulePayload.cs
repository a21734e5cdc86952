/*
 * Holds one scheduled action with its interval, accumulated time and call count. GameTimeScheduler
 * asks NeedsToCall each tick and calls Invoke when it returns true, dropping the payload once
 * Invoke reports the count is reached.
 */
namespace peldador.Utils
{
	using System;

	public class SchedulePayload
	{
		private UInt32 mNumberOfTimesToCall;
		private UInt32 mActualNumberOfCalls;
		private Single mCurrentTime;
		private Single mInterval;

		private Action _mAction;

		public SchedulePayload(Action action, UInt32 numberOfTimesToCall, Single interval)
		{
			_mAction = action;
			mNumberOfTimesToCall = numberOfTimesToCall;
			if (IsInfinity)
			{
				mActualNumberOfCalls = mNumberOfTimesToCall;
			}
			mCurrentTime = 0f;
			mInterval = interval;
			NeedsToRemove = false;
		}

		private Boolean IsInfinity
		{
			get
			{
				return (mNumberOfTimesToCall == Constants.INFINITY_NUMBER_OF_TIMES_TO_CALL); //since it's unsigned
			}
		}

		internal Boolean NeedsToRemove
		{
			get;
			private set;
		}

		internal Boolean Paused
		{
			get;
			set;
		}

		internal Action Action
		{
			get
			{
				return _mAction;
			}
		}

		internal void Reset()
		{
			mCurrentTime = 0f;
		}

		internal void Stop()
		{
			NeedsToRemove = true;
		}

		internal Boolean NeedsToCall(Single aTime)
		{
			mCurrentTime += aTime;

			Boolean lResult = mCurrentTime.CompareTo(mInterval) >= 0;

			if (lResult)
			{
				// The remainder carries over, but at most one call fires per tick. With interval
				// 0.5 and a 1.2 step, one call fires and 0.2 carries over; a zero interval fires
				// every tick.
				mCurrentTime = mInterval > 0f ? mCurrentTime % mInterval : 0f;
			}

			return lResult;
		}

		internal Boolean Invoke()
		{
			_mAction.Invoke();
			// Infinite payloads are never counted, so Invoke returns false for them and they stay
			// until stopped.
			if (!IsInfinity)
			{
				mActualNumberOfCalls++;
				if (mActualNumberOfCalls == mNumberOfTimesToCall)
				{
					return true;
				}
			}
			return false;
		}
	}
}
