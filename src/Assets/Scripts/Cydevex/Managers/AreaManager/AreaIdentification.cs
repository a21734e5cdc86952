/*
 * Serializable key naming a rectangular range of grid cells by start and end indices on X and Y.
 * Equality compares all four indices, so it can key the dictionaries AreaManager builds, and
 * ToString gives a readable label.
 */
using System;
using UnityEngine;

namespace peldador.Cydevex.AreaManagement {
	[Serializable]
	public class AreaIdentification {
		private const String AREA_LABEL_FORMAT = "X({0}:{1}) - Y({2}:{3})";
		private const String X_START_INDEX_FIELD_NAME = "_xStartIndex";
		private const String X_END_INDEX_FIELD_NAME = "_xEndIndex";
		private const String Y_START_INDEX_FIELD_NAME = "_yStartIndex";
		private const String Y_END_INDEX_FIELD_NAME = "_yEndIndex";

		[SerializeField] private int _xStartIndex;
		[SerializeField] private int _xEndIndex;
		[SerializeField] private int _yStartIndex;
		[SerializeField] private int _yEndIndex;

		/// <summary>
		/// Filled on the first GetHashCode call and reused after that.
		/// </summary>
		private int? mCachedHashCode;

		public AreaIdentification(Int32 xStartIndex, Int32 xEndIndex, Int32 yStartIndex, Int32 yEndIndex) {
			_xStartIndex = xStartIndex;
			_xEndIndex = xEndIndex;
			_yStartIndex = yStartIndex;
			_yEndIndex = yEndIndex;
		}

		public Int32 XStartIndex {
			get {
				return _xStartIndex;
			}
		}

		public Int32 XEndIndex {
			get {
				return _xEndIndex;
			}
		}

		public Int32 YStartIndex {
			get {
				return _yStartIndex;
			}
		}

		public Int32 YEndIndex {
			get {
				return _yEndIndex;
			}
		}

		/// <summary>
		/// Hashes the four indices joined as text. For example, (1,12,3,4) and (11,2,3,4) both hash
		/// the string "11234", and Equals still tells them apart.
		/// </summary>
		public override Int32 GetHashCode() {
			if (!mCachedHashCode.HasValue) {
				String @string = XStartIndex.ToString() + XEndIndex.ToString() + YStartIndex.ToString() + YEndIndex.ToString();
    			mCachedHashCode = @string.GetHashCode();
			}
			return mCachedHashCode.Value;
		}

		public override Boolean Equals(object obj) {
			if (obj is AreaIdentification) {
				AreaIdentification otherAreaIdentification = (AreaIdentification)obj;
				return this.XStartIndex == otherAreaIdentification.XStartIndex 
					&& this.XEndIndex == otherAreaIdentification.XEndIndex
					&& this.YStartIndex == otherAreaIdentification.YStartIndex
					&& this.YEndIndex == otherAreaIdentification.YEndIndex;
			}
			return false;
		}

		/// <summary>
		/// Example: indices 1, 2, 3 and 4 give "X(1:2) - Y(3:4)".
		/// </summary>
		public override String ToString() {
			String result = String.Format(AREA_LABEL_FORMAT, this.XStartIndex, this.XEndIndex, this.YStartIndex, this.YEndIndex);
			return result;
		}
	}
}
