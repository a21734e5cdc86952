/*
 * Immutable pairing of an adjacent area with the direction GetNeighborDirection reported for it,
 * as stored in AreaManager's neighbor table.
 */
namespace peldador.Cydevex.AreaManagement {
	public struct Neighbor {
		public Neighbor(Direction direction, Area area) {
			this._mDirection = direction;
			this._mArea = area;
		}

		private Area _mArea;

		public Area Area {
			get {
				return this._mArea;
			}
		}

		private Direction _mDirection;

		public Direction Direction {
			get {
				return this._mDirection;
			}
		}
	}
}
