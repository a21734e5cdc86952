/*
 * Supplies the fade effect with color containers for every object in this hierarchy that has a
 * Renderer with a material, including inactive objects and this object itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace peldador.Utils.LayerSystem
{
    public class UnityLayerSliceEffectFade : BaseLayerSliceEffectFade
    {
        protected override IColorContainer[] GetColorContainers()
        {
            var list = new List<IColorContainer>();
            foreach (var childComponent in GetComponentsInChildren<Transform>(includeInactive: true))
            {
                if (childComponent.GetComponent<Renderer>() != null && childComponent.GetComponent<Renderer>().material != null)
                {
                    list.Add(new GameObjectColorContainer(childComponent.gameObject));
                }
            }

            return list.ToArray();
        }
    }
}
