using UnityEngine;

#pragma warning disable 0649

namespace peldador.Cydevex.Views.LayerSystemViews {

/// <summary>
/// A serialized component which describes a equippable fishing rod skin component.
/// </summary>
public class FishingRodDetails : MonoBehaviour {

#pragma warning restore 0649

    /// <summary>
    /// DetailsContainer uses this as its lookup key. Each enum value needs exactly one child with
    /// it, or the later child wins.
    /// </summary>
    [SerializeField]
    private FishingRodSkins _targetSkin;
    [SerializeField]
    private Sprite _fishingRod;

    /// <value>
    /// Target skin which this object represents.
    /// </value>
    public FishingRodSkins TargetSkin {
        get {
            return _targetSkin;
        }
    }

    /// <value>
    /// Hung fishing rod sprite representation correctly sized.
    /// </value>
    public Sprite FishingRod {
        get {
            return _fishingRod;
        }
    }

}

}
