/*
 * Has empty Start and Update methods, so it does nothing at runtime.
 */
using UnityEngine;

namespace peldador.Cydevex.Sorting
{
    public class CopyableSorting : MonoBehaviour
    {
        void Start()
        {
        
        }
    
        void Update()
        {
        
        }
    }
}
