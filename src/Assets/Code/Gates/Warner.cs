/*
 * Carried by each element a Warnable watches; OnClearStateChanged raises ClearStateChanged with
 * this Warner and the new value, and Warnable uses the Warner to find the element it belongs to.
 */
using System;
using UnityEngine;

public class Warner : MonoBehaviour
{
    public event EventHandler<ClearStateChangedEventArgs> ClearStateChanged;

    public class ClearStateChangedEventArgs : EventArgs
    {
        public ClearStateChangedEventArgs(Warner warner, bool value)
        {
            Warner = warner;
            Value = value;
        }

        public Warner Warner
        {
            get;
            private set;
        }

        public bool Value
        {
            get;
            private set;
        }
    }

    public void OnClearStateChanged(bool value)
    {
        if (ClearStateChanged != null)
        {
            ClearStateChanged(this, new ClearStateChangedEventArgs(this, value));
        }
    }
}
