/*
 * Base for menus driven by MenuManager, which reads IsModal and Priority to decide which menus get
 * UpdateRespectingModal each frame.
 */
using UnityEngine;

namespace peldador.Utils
{
    public abstract class BaseMenuBehaviour : MonoBehaviour
    {
        public bool IsModal;
        public int Priority;

        public virtual void OnShowMenu(params object[] parameters) { }
        public virtual void OnRemoveMenu() { }
        protected virtual void OnEscapePressed() { }


        public virtual void UpdateRespectingModal()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
                OnEscapePressed();
        }
    }
}
