using UnityEngine;

#pragma warning disable 0649

namespace peldador.Cydevex.Views.LayerSystemViews {

/// <summary>
/// A serialized component which describes a equippable hook components skin component, 
/// including line and lure sprites.
/// </summary>
public class HookDetails : MonoBehaviour {

#pragma warning restore 0649

    /// <summary>
    /// Key for DetailsContainer's hook lookup. Each HookSkins value needs one child carrying it. A
    /// duplicate replaces the earlier one, and a missing value makes GetHookRecipe throw.
    /// </summary>
    [SerializeField]
    private HookSkins _targetSkin;
    [SerializeField]
    private Sprite _line;
    [SerializeField]
    private Sprite _lure;

    /// <value>
    /// TargetSkin which is meant to be represented with this object.
    /// </value>
    public HookSkins TargetSkin {
        get {
            return _targetSkin;
        }
    }

    /// <value>
    /// Line component few used to hang from fishing rod.
    /// </value>
    public Sprite Line {
        get {
            return _line;
        }
    }

    /// <value>
    /// Lure component used as a Hook;
    /// This component is used to represent real hooking item and it's muse be hung
    /// to simulate a real fishing rod.
    /// </value>
    public Sprite Lure {
        get {
            return _lure;
        }
    }

}

}
