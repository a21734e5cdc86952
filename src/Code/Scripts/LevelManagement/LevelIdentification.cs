/*
 * A serializable campaign-and-level pair that identifies a level. Equals and the == and !=
 * operators compare both numbers. The hash is built from their digits, and ToString formats the
 * pair as campaign_level.
 */
using UnityEngine;

namespace peldador.Cydevex.LevelManagement
{
	[System.Serializable]
	public class LevelIdentification
	{
		/// <summary>
		/// For example, campaign 2, level 5 gives "2_5".
		/// </summary>
		private const string STRING_FORMAT = "{0}_{1}";

		[SerializeField]
		private int _campaignId;
		public int CampaignId {
			get { return _campaignId; }
		}

		[SerializeField]
		private int _levelId;
		public int LevelId {
			get { return _levelId; }
		}

		#region Constructor
		public LevelIdentification(int campaignId, int levelId)
		{
			_campaignId = campaignId;
			_levelId = levelId;
		}
		#endregion

		#region Overrides

		public override bool Equals(System.Object obj)
		{
			// The is check is false for null, so comparing with null returns false.
			if (obj is LevelIdentification)
			{
				LevelIdentification levelIdentification = (LevelIdentification)obj;
				return
					CampaignId.Equals(levelIdentification.CampaignId) &&
					LevelId.Equals(levelIdentification.LevelId);
			}
			else
				return false;
		}

		public override int GetHashCode()
		{
			// For example, (1, 12) and (11, 2) both hash the string "112". Equals still tells them
			// apart, so only hash buckets are shared.
			string stringForHashing = _campaignId.ToString() + _levelId.ToString();
			return stringForHashing.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format(STRING_FORMAT, this.CampaignId, this.LevelId);
		}

		#endregion

		#region Operators

		/// <summary>
		/// A null left side is equal only to a null right side. A non-null left side defers to
		/// Equals, which returns false for a null right side.
		/// </summary>
		public static bool operator == (LevelIdentification levelIdentification1, LevelIdentification levelIdentification2)
		{
			if (levelIdentification1 is LevelIdentification)
			{
				return levelIdentification1.Equals(levelIdentification2);
			}
			else
			{
				if ((object)levelIdentification1 == null && (object)levelIdentification2 == null)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Mirrors == exactly: a null left side differs from anything except null.
		/// </summary>
		public static bool operator != (LevelIdentification levelIdentification1, LevelIdentification levelIdentification2)
		{
			if (levelIdentification1 is LevelIdentification)
			{
				return !levelIdentification1.Equals(levelIdentification2);
			}
			else
			{
				if ((object)levelIdentification1 == null && (object)levelIdentification2 == null)
					return false;
				else
					return true;
			}
		}

		#endregion


	}
}
