using peldador.Cydevex.Views.Loading;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;

namespace Cydevex.Tests {
	public class StartTests : EngineTest {
		[Fact]
		public void PooledLoadingViewStaysOutUntilClosedThenIsPoppedAgain() {
			LayerManager.Initialize(1920, 1080, 540f, false);
			PoolManager.Instance.CreatePoolsUsingDatabase();
			LoadingView view = PoolManager.Instance.PopWithoutPoolElement<LoadingView>();
			view.Show();
			Assert.True(view.gameObject.activeInHierarchy);
			Assert.Equal(999f, view.GetComponent<Camera>().depth);
			Assert.False(LayerManager.Instance.ListenInputs);

			PoolManager.Instance.PushAllElements();
			Assert.True(view.gameObject.activeInHierarchy);

			view.Close();
			Assert.False(view.gameObject.activeInHierarchy);
			Assert.True(LayerManager.Instance.ListenInputs);
			Assert.Same(view, PoolManager.Instance.PopWithoutPoolElement<LoadingView>());
		}
	}
}
