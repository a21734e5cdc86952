using System.Collections.Generic;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;

namespace Cydevex.Tests {
	public class LayerSystemTests : EngineTest {
		static readonly Vector3 CENTER = new Vector3(960, 540, 0);
		readonly List<string> mClicks = new List<string>();

		public LayerSystemTests() {
			LayerManager.Initialize(1920, 1080, 540f, false);
			LayerManager.Instance.YOffset = 40000;
			LayerManager.Instance.ZOffset = 20000;
		}

		// A view as a view prefab holds it: a camera, and a button (a collider in front of the camera) registered by name.
		DynamicInputReceivable View(string name, out GameObject button) {
			DynamicInputReceivable view = DynamicInputReceivable.Create(name);
			button = new GameObject(name + "Button");
			button.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
			view.AddClickableObject(button, go => mClicks.Add(go.name + " down"), go => mClicks.Add(go.name + " up"));
			button.transform.localPosition = new Vector3(0, 0, 10);
			return view;
		}

		static void Tap(Vector3 screenPosition, Vector3? releasePosition = null) {
			Input.mousePosition = screenPosition;
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			Input.mousePosition = releasePosition ?? screenPosition;
			Input.SetMouseButton(0, false);
			EngineLoop.Step();
		}

		[Fact]
		public void ViewAddedOnTopTakesTheInputUntilItIsRemoved() {
			View("Map", out _);
			EngineLoop.Step();
			DynamicInputReceivable pause = View("Pause", out _);
			pause.gameObject.SetActive(false);

			LayerManager.Instance.AddLayerOnTop(pause.gameObject, true);
			Assert.Equal(new Vector3(0, 40000, 20000), pause.transform.position);
			Assert.Equal(1f, pause.GetComponent<Camera>().depth);
			Tap(CENTER);
			Assert.Equal(new[] { "PauseButton down", "PauseButton up" }, mClicks);

			mClicks.Clear();
			LayerManager.Instance.RemoveLayer(pause.gameObject);
			Tap(CENTER);
			Assert.Equal(new[] { "MapButton down", "MapButton up" }, mClicks);
			Assert.Empty(EngineLoop.Exceptions);
		}

		[Fact]
		public void NonExclusiveViewPassesOnTouchesItsButtonsMiss() {
			View("Map", out _);
			EngineLoop.Step();
			DynamicInputReceivable hud = View("Hud", out GameObject hudButton);
			LayerManager.Instance.AddLayerOnTop(hud.gameObject, false);

			hudButton.transform.localPosition = new Vector3(500, 0, 10);
			Tap(CENTER);
			Assert.Equal(new[] { "MapButton down", "MapButton up" }, mClicks);

			mClicks.Clear();
			hudButton.transform.localPosition = new Vector3(0, 0, 10);
			Tap(CENTER);
			Assert.Equal(new[] { "HudButton down", "HudButton up" }, mClicks);
		}

		[Fact]
		public void ButtonPressPlaysItsTouchEffectAndReleaseOutsideCancelsTheAction() {
			View("Menu", out GameObject button);
			button.AddComponent<ITouchable>();
			button.AddComponent<ResizingEffect>();
			EngineLoop.Step();

			Input.mousePosition = CENTER;
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			Assert.Equal(0.95f, button.transform.localScale.x, 3);

			Input.mousePosition = CENTER + new Vector3(600, 0, 0);
			Input.SetMouseButton(0, false);
			EngineLoop.Step();
			Assert.Equal(1f, button.transform.localScale.x, 3);
			Assert.Equal(new[] { "MenuButton down" }, mClicks);
		}

		[Fact]
		public void EnterEffectSlidesTheViewInAndHoldsInputUntilItEnds() {
			DynamicInputReceivable view = View("Popup", out GameObject button);
			view.gameObject.SetActive(false);
			var slide = new GameObject("Slide");
			slide.SetActive(false);
			slide.AddComponent<LayerSliceEffectMovement>().MovementType = LayerSliceEffectMovement.MovementTypes.ToLeft;
			slide.transform.SetParent(view.transform, false);
			button.transform.SetParent(slide.transform, false);
			slide.SetActive(true);

			LayerManager.Instance.AddLayerOnTop(view.gameObject, true);
			Assert.Equal(1920f, slide.transform.position.x, 1);
			Tap(CENTER + new Vector3(1920, 0, 0));
			Assert.Empty(mClicks);

			EngineLoop.RunSeconds(1f);
			Assert.Equal(view.transform.position, slide.transform.position);
			Tap(CENTER);
			Assert.Equal(new[] { "PopupButton down", "PopupButton up" }, mClicks);
		}
	}
}
