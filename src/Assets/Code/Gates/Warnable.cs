/*
 * Watches a configured list of scene objects, each with a Warner in its children, and reports
 * whether the gate's condition is met. Each Warner report removes or adds its element in the
 * remaining list; GetClearState combines that under And or Or, and WarnableClearStateChanged
 * carries the result, except in colored-lever setups, which pass the raw value. The opening mode
 * is inferred from the first element's components, and ValidateElementsArray empties bad
 * configurations. Initialization is lazy so Gate can query this component before its Awake runs.
 */
using System;
using peldador.Cydevex;
using peldador.Utils;
using peldador.Cydevex.Objects;
using UnityEngine;
using System.Collections.Generic;
using peldador.Cydevex.Characters.Enemies;
using peldador.Cydevex.Traps;

public class Warnable : MonoBehaviour
{
    /// <summary>
    /// For most modes carries the And/Or result of GetClearState; for ColoredLever, the raw value
    /// of the Warner that changed.
    /// </summary>
    public class WarnableClearStateChangedEventArgs : EventArgs
    {
        public WarnableClearStateChangedEventArgs(bool clearState)
        {
            ClearState = clearState;
        }

        public bool ClearState
        {
            get;
            private set;
        }
    }

    private enum eConditionModes
    {
        And,
        Or,
    }

    private readonly List<Type> KNOWN_ELEMENT_TYPES = new List<Type>()
    {
        typeof(Switch),
        typeof(LeverSwitch),
        typeof(BaseEnemy),
    };

    [SerializeField]
    private List<GameObject> _elementsNeededToClear;

    [SerializeField]
    private eConditionModes _conditionMode;

    /// <summary>
    /// Elements not yet clear; starts as a copy of the full list and shrinks or grows as Warners
    /// report.
    /// </summary>
    private List<GameObject> mRemainingElements;

    /// <summary>
    /// Maps each element's Warner, found in its children, back to the listed element so event args
    /// can be turned into list entries.
    /// </summary>
    private Dictionary<Warner, GameObject> mWarnerGameobjectPairs = new Dictionary<Warner, GameObject>();

    private bool mInitialized;

    public IEnumerable<GameObject> ElementsNeededToClear
    {
        get { return _elementsNeededToClear; }
    }

    public event EventHandler<WarnableClearStateChangedEventArgs> WarnableClearStateChanged;

    private void Awake()
    {
        TryInitialize();
    }

    /// <summary>
    /// Runs once, from Awake or from the first public call, because Gate.Awake may query this
    /// component before its own Awake has run.
    /// </summary>
    private void TryInitialize()
    {
        if (!mInitialized)
        {
            ValidateElementsArray();

            _elementsNeededToClear.ForEach(element =>
            {
                element.GetComponentInChildren<Warner>().ClearStateChanged += HandleWarnerClearStateChanged;
                mWarnerGameobjectPairs[element.GetComponentInChildren<Warner>()] = element;
            });
            mRemainingElements = new List<GameObject>(_elementsNeededToClear);

            mInitialized = true;
        }
    }

    /// <summary>
    /// Checks components in this order and the first match wins; no entries or no match gives None.
    /// </summary>
    public Gate.eGateOpeningMode GetGateOpeningMode()
    {
        TryInitialize();

        if (mWarnerGameobjectPairs.Count == 0)
        {
            return Gate.eGateOpeningMode.None;
        }

        // The Warner's own object is checked, which may be a child of the listed element.
        var firstElement = mWarnerGameobjectPairs.ElementAt(0).Key.gameObject;
        if (firstElement.GetComponent<Switch>() != null)
        {
            return Gate.eGateOpeningMode.Button;
        }
        else if (firstElement.GetComponent<LeverSwitch>() != null)
        {
            return Gate.eGateOpeningMode.TimedLever;
        }
        else if (firstElement.GetComponent<BaseEnemy>() != null)
        {
            return Gate.eGateOpeningMode.EnemyKill;
        }
        else if (firstElement.GetComponent<RedYellowSwitch>() != null)
        {
            return Gate.eGateOpeningMode.ColoredLever;
        }
        else if (firstElement.GetComponent<EnergyTurret>() != null)
        {
            return Gate.eGateOpeningMode.EnergyTurretDestruction;
        }
        else
        {
            return Gate.eGateOpeningMode.None;
        }
    }

    /// <summary>
    /// Applies to every element whose Warner object has a Switch; others are skipped by the
    /// null-conditional call.
    /// </summary>
    public void SetSwitchActivationTarget(Switch.eSwitchActivationTargets target)
    {
        TryInitialize();
        mWarnerGameobjectPairs.ForEach(kvp =>
        {
            kvp.Key.gameObject.GetComponent<Switch>()?.SetActivationTarget(target);
        });
    }

    private void OnDestroy()
    {
        _elementsNeededToClear.ForEach(element =>
        {
            // Unity's bool conversion skips elements already destroyed.
            if (element)
            {
                element.GetComponentInChildren<Warner>().ClearStateChanged -= HandleWarnerClearStateChanged;
            }
        });
    }

    /// <summary>
    /// ColoredLever passes the changed Warner's value straight through without touching
    /// mRemainingElements. Other modes update the list first: in And mode with three elements,
    /// clearing two leaves one and reports false, and clearing the third reports true.
    /// </summary>
    private void HandleWarnerClearStateChanged(object sender, Warner.ClearStateChangedEventArgs e)
    {
        if(GetGateOpeningMode() == Gate.eGateOpeningMode.ColoredLever)
        {
            if (WarnableClearStateChanged != null)
            {
                WarnableClearStateChanged.Invoke(this, new WarnableClearStateChangedEventArgs(e.Value));
            }
        }
        else
        {
            if (e.Value)
            {
                // Removing an element that is not in the list does nothing.
                mRemainingElements.Remove(mWarnerGameobjectPairs[e.Warner]);
            }
            else
            {
                mRemainingElements.Add(mWarnerGameobjectPairs[e.Warner]);
            }

            if (WarnableClearStateChanged != null)
            {
                WarnableClearStateChanged.Invoke(this, new WarnableClearStateChangedEventArgs(GetClearState()));
            }
        }
    }

    /// <summary>
    /// Editor validation; mRemainingElements may still be null here, which ClearElementArray
    /// allows.
    /// </summary>
    private void OnValidate()
    {
        ValidateElementsArray();
    }

    private void ClearAllArrays()
    {
        ClearElementArray(_elementsNeededToClear);
        ClearElementArray(mRemainingElements);
    }

    private void ClearElementArray(List<GameObject> array)
    {
        if (array != null && array.Count > 0)
        {
            array.Clear();
        }
    }

    /// <summary>
    /// Pairwise check using Unity's == on GameObjects; a list of 0 or 1 items never has repeats.
    /// </summary>
    protected bool AreThereRepeatedElementsInTheArray()
    {
        for (int i = 0; i < _elementsNeededToClear.Count - 1; i++)
        {
            for (int j = i + 1; j < _elementsNeededToClear.Count; j++)
            {
                if (_elementsNeededToClear[i] == _elementsNeededToClear[j])
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Each failing check empties both lists and logs; an empty list then gives None mode. Since it
    /// also runs from OnValidate, a bad entry clears the list set in the inspector.
    /// </summary>
    protected void ValidateElementsArray()
    {
        // Make sure that all objects have the 'Warner' behaviour
        if (!_elementsNeededToClear.TrueForAll(enemy => enemy.GetComponentInChildren<Warner>() != null))
        {
            ClearAllArrays();
            Debug.LogError(
                "A gameobject in the 'ElementsNeededToClear' array does not have the 'Warner' behaviour. " +
                "Clearing elements list for safety.");
        }

        // Make sure there are no repeated elements
        if (AreThereRepeatedElementsInTheArray())
        {
            ClearAllArrays();
            Debug.LogError(
                "There are repeated elements in the 'ElementsNeededToClear' array. " +
                "Clearing elements list for safety.");
        }

        // Check Timed Lever Switch problems
        if (_elementsNeededToClear.Any(element => element.GetComponentInChildren<LeverSwitch>() != null) &&
            _elementsNeededToClear.Count != 1)
        {
            ClearAllArrays();
            Debug.LogError(
                "Timed Lever Switches can only be used 1 at a time. " +
                "Clearing elements list for safety.");
        }
    }

    /// <summary>
    /// And is clear when nothing remains; Or is clear when at least one element has cleared, e.g. 3
    /// listed and 2 remaining gives true. With an empty list, And reports true and Or false.
    /// </summary>
    public bool GetClearState()
    {
        return (_conditionMode == eConditionModes.And && mRemainingElements.Count == 0) ||
               (_conditionMode == eConditionModes.Or && mRemainingElements.Count < _elementsNeededToClear.Count);
    }

    /// <summary>
    /// Passes the player's pass through the gate to every element with a LeverSwitch in its
    /// children.
    /// </summary>
    public void OnGateTrespassed()
    {
        mWarnerGameobjectPairs.ForEach(kvp =>
        {
            var leverSwitch = kvp.Value.GetComponentInChildren<LeverSwitch>();
            if(leverSwitch != null)
            {
                leverSwitch.OnGateTrespassed();
            }
        });
    }
}
