/*
 * Class attribute holding a resource path, a quantity that defaults to 1 and an optional alias;
 * HasAlias is true only when the alias is neither null nor empty.
 */
using System;

namespace peldador.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PoolElementDescriptorAttribute : Attribute
    {
        private string _mPath;
        private int _mQuantity;
        private string _mAlias;

        public PoolElementDescriptorAttribute(string path, int quantity = 1, string alias = null)
        {
            _mPath = path;
            _mQuantity = quantity;
            _mAlias = alias;
        }

        public string Path
        {
            get { return _mPath; }
        }

        public int Quantity
        {
            get { return _mQuantity; }
        }

        public string Alias
        {
            get { return _mAlias; }
        }

        public bool HasAlias
        {
            get { return !string.IsNullOrEmpty(Alias); }
        }
    }
}
