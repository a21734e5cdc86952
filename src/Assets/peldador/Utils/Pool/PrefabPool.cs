/*
 * Pool whose model is loaded from Resources by path each time a new element is created, at
 * initialization, on an empty Pop or on Recharge.
 */
using UnityEngine;

using System;

namespace peldador.Utils
{
    public class PrefabPool : BasePool
    {
        #region members

        private string mResourcePath;
        #endregion

        #region constructors

	    public PrefabPool(string resourcePath, string poolName, int initialSize)
            : base(poolName, initialSize)
	    {
            mResourcePath = resourcePath;
	    }

        #endregion

        #region Overrides of BasePool

        protected override UnityEngine.Object GetModelObject()
        {
            // Null if nothing exists at the path.
            UnityEngine.Object mModel = Resources.Load(mResourcePath);
            return mModel;
        }

        #endregion
    }
}
