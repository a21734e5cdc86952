/*
 * Carries the campaign id and the level-select container that LevelSelectHUDView reads in
 * OnDataPackReceived. Both are set once in the constructor and exposed read-only.
 */
using peldador.Cydevex.Views.LevelSelect;

namespace peldador.Cydevex.Views.LayerSystemViews
{
	public class LevelSelectHUDViewDatapack
	{
		#region Private Attributes
		
		private int 					_mCampaignId;
		
		private ILevelSelectContainer	_mLevelSelectContainer;
		
		#endregion
		
		#region Properties
		
		public int CampaignId
		{
			get { return _mCampaignId; }
		}
		
		public ILevelSelectContainer LevelSelectContainer
		{
			get { return _mLevelSelectContainer; }
		}
		
		#endregion
		
		#region Constructors
		
		public LevelSelectHUDViewDatapack(int campaignId, ILevelSelectContainer levelSelectContainer)
		{
			_mCampaignId = campaignId;
			_mLevelSelectContainer = levelSelectContainer;
		}
		
		#endregion
	}
}
