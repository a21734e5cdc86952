/*
 * Schedules a call every 0.5 s: 1.01 s of game time gives two calls, the extra 0.01 s keeping the
 * call at 1 s inside the run, and pausing the scheduler stops further calls.
 */
using peldador.Utils;
using UnityEngine;
using Xunit;

namespace Cydevex.Tests {
	public class SchedulerTests : EngineTest {
		[Fact]
		public void GameTimeSchedulerCallsOnItsIntervalAndStopsWhenPaused() {
			GameTimeScheduler.Create();
			int calls = 0;
			GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => calls++, 0.5f);

			EngineLoop.RunSeconds(1.01f);
			Assert.Equal(2, calls);

			GameTimeScheduler.IsPaused = true;
			EngineLoop.RunSeconds(1f);
			Assert.Equal(2, calls);
		}
	}
}
