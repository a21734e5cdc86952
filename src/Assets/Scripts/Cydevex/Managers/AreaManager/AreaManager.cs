/*
 * Builds the level's areas at run time and tracks which one is current.
 * InitializeInCurrentSpawnPoint registers the singleton and turns each serialized AreaDefinition
 * into an Area, with bounds cut from the area container and the lifetime controllers that overlap
 * it. It also precomputes each area's neighbors, makes the area holding the current spawn point
 * current and puts the others to sleep. SetCurrentArea switches areas, raises ChangedArea and
 * CurrentAreaSet, and advances the saved checkpoint when the new area's spawn points name a higher
 * one.
 */
using UnityEngine;
using peldador.Utils;
using System.Collections.Generic;
using System;
using peldador.Utils.Animations;

namespace peldador.Cydevex.AreaManagement {
	public class AreaManager : MonoBehaviour {
		public class CurrentAreaSetEventArgs : EventArgs {
			public CurrentAreaSetEventArgs(bool activatedCheckpoint) {
				this.ActivatedCheckpoint = activatedCheckpoint;
			}

			public bool ActivatedCheckpoint {
				get;
				private set;
			}
		}

		public delegate void AreaManagerHandler(AreaManager areaManager);

		/// <summary>
		/// Set by InitializeInCurrentSpawnPoint, so it stays null until that call.
		/// </summary>
		public static AreaManager Instance {
			get;
			private set;
		}

		public event EventHandler<EventArgs> RefreshAreaDrawing;

		public bool Draw;

		[SerializeField] private BaseAreaContainer _areaContainer;

		/// <summary>
		/// Works as an inspector button: ticking it raises RefreshAreaDrawing from OnValidate, and
		/// the flag then clears itself.
		/// </summary>
		[SerializeField] private Boolean _refreshAreaDrawing;

		[SerializeField] private float _minimumAreaWidth = 1280;

		public float MinimumAreaWidth {
			get {
				return _minimumAreaWidth;
			}
		}

		[SerializeField] private float _minimumAreaHeight = 720;

		/// <summary>
		/// Returns the stored height times 1.414, so the default 720 gives 1018.08 world units per
		/// grid row. CameraExtensions applies the same factor to the camera height.
		/// </summary>
		public float MinimumAreaHeight {
			get {
				return _minimumAreaHeight * 1.414f;
			}
		}

		[SerializeField] private AreaDefinition[] _areaDefinitions;

		/// <summary>
		/// Filled by CacheAreas. Areas, the indexer, SetCurrentArea and GetNeighborhood all fail
		/// before that call.
		/// </summary>
		private Dictionary<AreaIdentification, Area> _mAreas;

		public IEnumerable<Area> Areas {
			get {
				return this._mAreas.Values;
			}
		}

		private Dictionary<AreaIdentification, Neighbor[]> _mNeighborhood;

		public event EventHandler<CurrentAreaSetEventArgs> CurrentAreaSet;

		private Area mCurrentArea;

		public Area CurrentArea {
			get {
				return this.mCurrentArea;
			}
		}

		public event AreaManagerHandler ChangedArea;

		public Area this[AreaIdentification areaIdentification] {
			get {
				return _mAreas[areaIdentification];
			}
		}

		void OnValidate() {
			if (_areaContainer != null) {
				Bounds areaContainerBounds = _areaContainer.CalculateBounds();
				float currentWidth = Mathf.Round(areaContainerBounds.size.x);
				float currentHeight = Mathf.Round(areaContainerBounds.size.z);
			}

			if (this._refreshAreaDrawing) {
				if (this.RefreshAreaDrawing != null) {
					this.RefreshAreaDrawing(this, EventArgs.Empty);
				}
				this._refreshAreaDrawing = false;
			}
		}

		/// <summary>
		/// Builds the area lookup first, then the neighbor table. An area whose identification
		/// repeats an earlier one replaces it. Each area is compared with every other area, so the
		/// work grows with the square of the area count.
		/// </summary>
		private void CacheAreas() {
			this._mAreas = new Dictionary<AreaIdentification, Area>();
			Area[] areas = this.CreateAreas();
			foreach (Area area in areas) {
				this._mAreas[area.Identification] = area;
			}
			this._mNeighborhood = new Dictionary<AreaIdentification, Neighbor[]>();

			foreach (Area area in this.Areas) {
				List<Neighbor> neighborsOfCurrentArea = new List<Neighbor>();

				// A pair becomes neighbors only when GetNeighborDirection returns a direction.
				foreach (var otherArea in (this.Areas.Except(area))) {
					var areaDirection = area.GetNeighborDirection(otherArea);
					if (areaDirection != null) {
						neighborsOfCurrentArea.Add(new Neighbor(areaDirection.Value, otherArea));
					}
				}

				this._mNeighborhood.Add(area.Identification, neighborsOfCurrentArea.ToArray());
			}
		}
		
		/// <summary>
		/// Throws KeyNotFoundException for an unknown identification. ChangedArea fires before the
		/// checkpoint check and CurrentAreaSet fires after it, so only CurrentAreaSet listeners
		/// learn whether a checkpoint was activated.
		/// </summary>
		public void SetCurrentArea(AreaIdentification identification, bool activateObjects) {
			Area currentArea = this._mAreas[identification];
			this.mCurrentArea = currentArea;
			if (activateObjects) {
				this.mCurrentArea.ActivateObjects();
			}
			if (ChangedArea != null) {
				ChangedArea(this);
			}
			
			Boolean activatedCheckpoint = false;
			Int32 newCheckpoint = -1;
			// Stops at the first spawn point whose alias yields a checkpoint number, and that
			// number is written into newCheckpoint through ref.
			if (currentArea.SpawnPoints.Any(spawnPoint => LoadingManager.TryGetCheckpointNumber(spawnPoint.Alias, ref newCheckpoint))) {
				// The checkpoint only moves forward. With 2 stored, an area naming 3 activates it,
				// while one naming 1 or 2 does not.
				if (LoadingManager.Checkpoint == null || LoadingManager.Checkpoint.Value < newCheckpoint) {
					activatedCheckpoint = true;
					LoadingManager.Checkpoint = newCheckpoint;
				}
			}

			if (CurrentAreaSet != null) {
				this.CurrentAreaSet(this, new CurrentAreaSetEventArgs(activatedCheckpoint));
			}
		}

		/// <summary>
		/// Must run before any other member that reads the area tables. Picks the first area, in
		/// dictionary order, that reports a current spawn point. If none does, no area becomes
		/// current and nothing is put to sleep.
		/// </summary>
		public void InitializeInCurrentSpawnPoint() {
			AreaManager.Instance = this;
			this.CacheAreas();

			var foundArea = false;
			Area currentArea = null;
			foreach (Area _area in Areas) {
				var currentSpawnPoint = _area.GetCurrentSpawnPoint();
				if (currentSpawnPoint != null && !foundArea) {
					foundArea = true;
					currentArea = _area;
					SetCurrentArea(_area.Identification, true);
					break;
				}
			}

			if (foundArea) {
				// Every area except the current one is put to sleep, with the current area passed
				// in.
				foreach (var area in Areas.Except(currentArea)) {
					area.SleepObjects(currentArea);	
				}
			}
		}

		public Neighbor[] GetNeighborhood(AreaIdentification identification) {
			return this._mNeighborhood[identification];
		}

		/// <summary>
		/// Areas are laid out on a grid anchored at the container's minimum corner, with 1-based
		/// indices, and the Y indices run along world Z. Example with width 1280: X from 1 to 3
		/// gives offsets 0 and 2560, so the area is 2560 wide and centered 1280 past the
		/// container's minimum X. A controller that overlaps several areas is added to each of
		/// them. Without an area container the result is empty.
		/// </summary>
		private Area[] CreateAreas() {
		    // FindObjectsOfType returns only active objects, so inactive controllers are assigned
		    // to no area.
		    List<AreaObjectLifetimeController> allControllers = new List<AreaObjectLifetimeController>(FindObjectsOfType<AreaObjectLifetimeController>());
			List<Area> areaList = new List<Area>();
			
			if (this._areaContainer != null) {
				Bounds areaContainerBounds = this._areaContainer.CalculateBounds();
				Vector3 currentMinimumVector = areaContainerBounds.min; 

				foreach (AreaDefinition areaDefinition in this._areaDefinitions) {
					AreaIdentification currentAreaIdentification = areaDefinition.Identification;
					int currentXStartIndex = (currentAreaIdentification.XStartIndex - 1);
					int currentXEndIndex = (currentAreaIdentification.XEndIndex - 1);
					int currentYStartIndex = (currentAreaIdentification.YStartIndex - 1);
					int currentYEndIndex = (currentAreaIdentification.YEndIndex - 1);

					float totalXStartOffset = (currentXStartIndex) * this.MinimumAreaWidth;
					float totalXEndOffset = (currentXEndIndex + 0) * this.MinimumAreaWidth;
					float totalYStartOffset = (currentYStartIndex) * this.MinimumAreaHeight;
					float totalYEndOffset = (currentYEndIndex + 0) * this.MinimumAreaHeight;

					Vector3 currentSize = new Vector3(totalXEndOffset - totalXStartOffset, 0, totalYEndOffset - totalYStartOffset);
					Vector3 currentCenter = new Vector3(currentMinimumVector.x + totalXStartOffset + (currentSize.x / 2), currentMinimumVector.y, currentMinimumVector.z + totalYStartOffset + (currentSize.z / 2));
					
					Bounds currentAreaBounds = new Bounds(currentCenter, currentSize);
					List<AreaObjectLifetimeController> currentLifetimeControllers = new List<AreaObjectLifetimeController>();

				    foreach (var controller in allControllers) {
				        Bounds controllerBounds = controller.Bounds;
				        // Only the X and Z extents are compared, since the areas are built with
				        // zero height.
				        if (currentAreaBounds.IntersectsXAndZOnly(controllerBounds)) {
				            currentLifetimeControllers.Add(controller);
				        }
				    }
				    
					areaList.Add(new Area(currentAreaIdentification, currentAreaBounds, areaDefinition.SpawnPoints.ToArray(), currentLifetimeControllers.ToArray()));
				}
			}

			return areaList.ToArray();
		}

		public GroundType GetGroundType(Vector3 position) {
			return this._areaContainer.GetGroundType(position);
		}
	}
}
