/*
 * Describes one area by its identification, bounds, spawn points and lifetime controllers.
 * Neighbour tests check for touching edges on X or Z with Mathf.Approximately and require strict
 * overlap on the other axis. The current spawn point is the one whose Alias matches the checkpoint
 * name from LoadingManager. Awake and activate calls reach every controller, while sleep spares
 * controllers shared with the next area.
 */
using UnityEngine;

namespace peldador.Cydevex.AreaManagement {
	public class Area {
		private AreaObjectLifetimeController[] mLifetimeControllers;

		public Area(AreaIdentification identification, Bounds bounds, SpawnPoint[] spawnPoints, AreaObjectLifetimeController[] lifetimeControllers) {
			this.Identification = identification;
			this.Bounds = bounds;
			this.SpawnPoints = spawnPoints;
			this.mLifetimeControllers = lifetimeControllers;
		}

		public AreaIdentification Identification { get; private set; }

		public Bounds Bounds { get; private set; }

		public SpawnPoint[] SpawnPoints { get; private set; }

		/// <summary>
		/// If this area spans x 0 to 10 and z 0 to 10, and the other spans x 10 to 20 and z 5 to
		/// 15, they overlap on Z and touch at x 10, giving East. Contact at a corner only returns
		/// null.
		/// </summary>
		public Direction? GetNeighborDirection(Area other) {
			Bounds otherBounds = other.Bounds;
			bool overlapsX = otherBounds.min.x < Bounds.max.x && otherBounds.max.x > Bounds.min.x;
			bool overlapsZ = otherBounds.min.z < Bounds.max.z && otherBounds.max.z > Bounds.min.z;
			if (overlapsZ && Mathf.Approximately(otherBounds.min.x, Bounds.max.x)) {
				return Direction.East;
			}
			if (overlapsZ && Mathf.Approximately(otherBounds.max.x, Bounds.min.x)) {
				return Direction.West;
			}
			if (overlapsX && Mathf.Approximately(otherBounds.min.z, Bounds.max.z)) {
				return Direction.North;
			}
			if (overlapsX && Mathf.Approximately(otherBounds.max.z, Bounds.min.z)) {
				return Direction.South;
			}
			return null;
		}

		public SpawnPoint GetCurrentSpawnPoint() {
			string alias = LoadingManager.GetCheckpointName(LoadingManager.Checkpoint);
			foreach (SpawnPoint spawnPoint in SpawnPoints) {
				if (spawnPoint.Alias == alias) {
					return spawnPoint;
				}
			}
			// Null when no spawn point's alias matches.
			return null;
		}

		public void AwakeObjects() {
			foreach (AreaObjectLifetimeController controller in mLifetimeControllers) {
				controller.InvokeOnAwake();
			}
		}

		public void ActivateObjects() {
			foreach (AreaObjectLifetimeController controller in mLifetimeControllers) {
				controller.InvokeOnActivate();
			}
		}

		public void SleepObjects(Area next) {
			foreach (AreaObjectLifetimeController controller in mLifetimeControllers) {
				if (System.Array.IndexOf(next.mLifetimeControllers, controller) < 0) {
					controller.InvokeOnSleep();
				}
			}
		}
	}
}
