/*
 * Adds an extension that tests Type assignability against a generic argument.
 */
using peldador.Cydevex.Inventory.Skins.Hook;

namespace peldador.Cydevex.Inventory
{
  public static class TypeExtensions
  {
    /// <summary>
    /// Returns true when a value of T can be stored in a variable of this type, for example when
    /// type is T itself, a base class of T or an interface that T implements.
    /// </summary>
    public static bool IsType<T>(this System.Type type)
    {
      return type.IsAssignableFrom(typeof(T));
    }
  }
}
