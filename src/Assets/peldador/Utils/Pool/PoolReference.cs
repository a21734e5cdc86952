/*
 * Serializable database entry mapping an alias to a resource path and an initial pool size.
 */
using System;

namespace peldador.Utils
{
    [Serializable]
    public class PoolReference
    {
        public string Alias;
        public string Path;
        public int Quantity;
    }
}
