/*
 * Marks one child object as an entry of a selectable list. It carries an Index that sets its
 * order, an offset from its position where a selector anchors, and the side that selector should
 * face. In the editor, selecting the object draws a magenta sphere at that anchor.
 */
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Cydevex.Views
{
	[RequireComponent(typeof(ITouchable))]
	public class SelectableItem : MonoBehaviour
	{
        [SerializeField] 
	    private int _index;
	    [SerializeField] 
	    private Vector2 _offset;
	    [SerializeField] 
	    private ItemSelectorLookDirection _lookTo;

        public int Index
	    {
	        get { return _index; }
	    }

	    public Vector2 AnchorPosition
	    {
	        get
	        {
	            return new Vector2(transform.position.x + _offset.x, transform.position.y + _offset.y); 
	        }
	    }

	    public ItemSelectorLookDirection LookTo
	    {
	        get { return _lookTo; }
	    }

		private void OnDrawGizmosSelected()
		{
			Vector3 anchorPosition = AnchorPosition;
			anchorPosition.z = transform.position.z;
			
			Gizmos.color = new Color(1, 0, 1);
			Gizmos.DrawSphere(anchorPosition, 10);
		}
	}
}
