/*
 * Two facing values for an item selector view: Left and Right.
 */
namespace peldador.Cydevex.Views
{
	public enum ItemSelectorLookDirection
	{
		Left,
		Right
	}
}
