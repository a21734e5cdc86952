using UnityEngine;

namespace peldador.Cydevex.Views
{
    public class CastButton : MonoBehaviour
    {
	}
}
