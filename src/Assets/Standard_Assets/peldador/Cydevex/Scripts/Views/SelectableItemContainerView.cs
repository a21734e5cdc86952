/*
 * Lets a joystick step through the SelectableItem children and press them. Awake maps the children
 * by their Index, sorts those keys and finds the IInputReceivable that receives the presses. After
 * the layer has finished being added, and only if a joystick is assigned, a pooled FlyingSelector
 * is placed at the starting item. Each generic input test reads the direction and COMMIT commands,
 * moves to the next enabled item in sorted order, and forwards a press as a touch-ended button
 * action named after the item's GameObject.
 */
using System.Collections.Generic;
using peldador.Cydevex.Controllers;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Cydevex.Views
{

    public abstract class SelectableItemContainerView : IInputReceivable
	{
	    /// <summary>
	    /// Added to the container's z so the selector sits at a different depth from the container.
	    /// </summary>
	    private const float FLYING_SELECTOR_Z_OFFSET = 5;

	    /// <summary>
	    /// Decides which commands move the selection: Vertical uses UP and DOWN, Horizontal uses
	    /// LEFT and RIGHT, and Both accepts all four.
	    /// </summary>
	    private enum Orientation
	    {
            Vertical,
            Horizontal,
            Both
	    }

	    [SerializeField] 
	    private Orientation _orientation;
	    /// <summary>
	    /// An item Index value, not an array position, selected each time the selector appears.
	    /// </summary>
	    [SerializeField] 
	    private int _startingIndex;

        private IInputReceivable mInputReceivable;
	    /// <summary>
	    /// Keyed by SelectableItem.Index; if two children share an Index, the one found last
	    /// replaces the other.
	    /// </summary>
	    private Dictionary<int, SelectableItem> mSelectableItems = new Dictionary<int, SelectableItem>();
        private FlyingSelector mFlyingSelector;
	    private RewiredController mRewiredController;
	    /// <summary>
	    /// Sorted keys of mSelectableItems, giving the order in which movement walks the items.
	    /// </summary>
	    private int[] mOrderedIndexes;
	    private bool _autoClickUponSelection;
	    private bool _mIsShowingSelector;
	    private int _mCurrentSelectedIndex;

	    protected bool mAutoClickUponSelection
	    {
	        // Subclasses can only set this; when true, every move also clicks the newly selected
	        // item.
	        private get { return _autoClickUponSelection; }
            set { _autoClickUponSelection = value; }
	    }
	    public int CurrentSelectedIndex
	    {
	        get { return _mCurrentSelectedIndex; }
	        set { _mCurrentSelectedIndex = value; }
	    }
	    public bool IsShowingSelector
	    {
	        get { return _mIsShowingSelector; }
	    }
		public int StartingIndex
		{
			get { return _startingIndex; }
			set { _startingIndex = value; }
		}

		protected virtual void Awake()
        {
            mInputReceivable = GetComponent<IInputReceivable>();

            // Without includeInactive, inactive children are skipped and never become selectable.
            SelectableItem[] items = GetComponentsInChildren<SelectableItem>();

            foreach (SelectableItem item in items)
            {
                int index = item.Index;
                mSelectableItems[index] = item;
            }
            
            // Sorts ascending, e.g. indexes 3, 0, 7 become [0, 3, 7].
            mOrderedIndexes = mSelectableItems.Keys.NewOrderBy(index => index).ToArray();
			mRewiredController = ControllerManager.GetController<RewiredController>();
        }

        /// <summary>
        /// Removes the selector as soon as removal starts rather than when it finishes.
        /// </summary>
        public override void OnLayerEffectStarted(bool removing)
        {
            if (removing && _mIsShowingSelector)
            {
                mFlyingSelector.Remove();
            }
        }

        /// <summary>
        /// On each completed add, the selection resets to StartingIndex and a new selector is
        /// popped from the pool.
        /// </summary>
        public override void OnLayerEffectFinished(bool removing)
		{
			if (!removing)
			{
				_mIsShowingSelector = mRewiredController.HasJoystickAssigned;

				if (_mIsShowingSelector)
				{
					CurrentSelectedIndex = StartingIndex;

					mFlyingSelector = PoolManager.Instance.PopWithoutPoolElement<FlyingSelector>();
					mFlyingSelector.Initialize();

					RefreshSelectorPosition();
				}
			}
		}

		public override bool OnTestGenericInput()
        {
            return ValidateInput();
        }

        /// <summary>
        /// Sets Position directly, whereas MoveFlyingSelector calls Fly; CurrentSelectedIndex must
        /// be a key of mSelectableItems or the lookup throws.
        /// </summary>
        public void RefreshSelectorPosition()
	    {
	        Vector2 pos = GetPosition(CurrentSelectedIndex);
	        mFlyingSelector.Position = new Vector3(pos.x, pos.y, transform.position.z + FLYING_SELECTOR_Z_OFFSET);

	        SetSelectorDirection();
	    }

	    private Vector2 GetPosition(int index)
        {
            SelectableItem item = mSelectableItems[index];
            Vector2 anchorPosition = item.AnchorPosition;

            return anchorPosition;
        }

        /// <summary>
        /// Items marked Right flip the selector on X; every other direction leaves it unflipped.
        /// </summary>
        private void SetSelectorDirection()
        {
            SelectableItem item = mSelectableItems[CurrentSelectedIndex];
            mFlyingSelector.FlipX = (item.LookTo == ItemSelectorLookDirection.Right);
        }

        private void MoveFlyingSelector()
        {
            Vector2 pos = GetPosition(CurrentSelectedIndex);

            mFlyingSelector.Fly(pos);

            SetSelectorDirection();
        }

        /// <summary>
        /// Returns true for any move command that fits the orientation, even at the end of the list
        /// where nothing moves. Example: with keys [0, 2, 5], current 2 and UP on Vertical, the
        /// reverse walk [5, 2, 0] keeps only indexes below 2 and returns 0 if the receiver reports
        /// item 0 enabled.
        /// </summary>
        private bool ValidateInput()
        {
            if (IsMovingBack())
            {
                // GetLesserIndex is the smallest enabled index, so moving back from the first
                // enabled item is ignored.
                if (CurrentSelectedIndex > GetLesserIndex())
                {
                    int newIndex = GetFirstMatchingIndex(true,
                        index => { return (index < CurrentSelectedIndex);});
                    SetSelectedIndex(newIndex);

                    if (mAutoClickUponSelection)
                    {
                        ClickCurrentItem();
                    }
                }

                return true;
            }

            if (IsMovingAdvancing())
            {
                if (CurrentSelectedIndex < GetBiggerIndex())
                {
                    int newIndex = GetFirstMatchingIndex(false,
                        index => { return (index > CurrentSelectedIndex); });

                    SetSelectedIndex(newIndex);
                    
                    if (mAutoClickUponSelection)
                    {
                        ClickCurrentItem();
                    }
                }
                return true;
            }

            // COMMIT is checked only when no move command was seen in this call.
            if (ControllerManager.TestCommandUp("COMMIT"))
            {
                ClickCurrentItem();
                return true;
            }

            return false;
        }

        /// <summary>
        /// With no joystick assigned, the index stays unchanged and the selector does not move.
        /// </summary>
        protected void SetSelectedIndex(int index)
		{
            if (ControllerManager.GetController<RewiredController>().HasJoystickAssigned)
            {
                CurrentSelectedIndex = index;
                MoveFlyingSelector();
            }
        }

        /// <summary>
        /// Sends a touch release to the receiver, using the item's GameObject name as the button
        /// name; the select animation plays only while the selector is showing.
        /// </summary>
        private void ClickCurrentItem()
        {
            SelectableItem currentItem = mSelectableItems[CurrentSelectedIndex];
            mInputReceivable.InvokeButtonAction(currentItem.name, InputManager.TouchPhases.Ended, currentItem.gameObject);

            if (_mIsShowingSelector)
            {
                mFlyingSelector.PlaySelectAnimation();
            }
        }

        private int GetLesserIndex()
        {
            return GetFirstMatchingIndex(false, null);
        }

        private int GetBiggerIndex()
        {
            return GetFirstMatchingIndex(true, null);
        }

        /// <summary>
        /// Walks the sorted keys forward, or backward with isReverse, and returns the first key
        /// that passes the comparator (null accepts every key) and for which
        /// GetInputStateOnComponent returns true for the item's name.
        /// </summary>
        private int GetFirstMatchingIndex(bool isReverse, System.Func<int, bool> comparator = null)
        {
            IEnumerable<int> indexesList = isReverse ? mOrderedIndexes.Reverse() : mOrderedIndexes;

            foreach (int index in indexesList)
            {
               SelectableItem item = mSelectableItems[index];

               if (comparator == null || comparator(index))
               {
                   if (mInputReceivable.GetInputStateOnComponent(item.name))
                   {
                       return index;
                   }
               }
            }

            // Falls back to 0 when no index qualifies.
            return 0;
        }

	    /// <summary>
	    /// UP counts only for Vertical or Both, and LEFT only for Horizontal or Both.
	    /// </summary>
	    private bool IsMovingBack()
        {
            return ((_orientation == Orientation.Vertical || 
                    _orientation == Orientation.Both) && ControllerManager.TestCommandUp("UP")) || 

                    ((_orientation == Orientation.Horizontal || 
                    _orientation == Orientation.Both) &&  ControllerManager.TestCommandUp("LEFT"));
        }

	    /// <summary>
	    /// DOWN counts only for Vertical or Both, and RIGHT only for Horizontal or Both.
	    /// </summary>
	    private bool IsMovingAdvancing()
        {
            return ((_orientation == Orientation.Vertical ||
                    _orientation == Orientation.Both) && ControllerManager.TestCommandUp("DOWN")) ||

                    ((_orientation == Orientation.Horizontal || 
                    _orientation == Orientation.Both) && ControllerManager.TestCommandUp("RIGHT"));
        }
    }
}
