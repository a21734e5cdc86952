/*
 * Loads the Rewired input manager prefab from Resources and instantiates it. Initialize should run
 * before RewiredController is constructed.
 */
using Rewired;
using UnityEngine;

namespace peldador.Cydevex.Controllers
{
    public static class RewiredInitializer
    {
        private static string PREFAB_PATH = "Controllers/RewiredInputManager";

        public static void Initialize()
        {
            Object.Instantiate(Resources.Load<InputManager>(PREFAB_PATH));
        }
    }
}
