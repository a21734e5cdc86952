/*
 * Holds the body, cape and head sprites for one main-character skin, set up in the editor and
 * exposed read-only. MainCharacterModel copies these three sprites onto its renderers, and
 * TargetSkin records which skin this set belongs to.
 */
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
    public class SkinDetails : MonoBehaviour
    {
        [SerializeField]
        private MainCharacterSkins _targetSkin;
        public MainCharacterSkins TargetSkin
        {
            get
            {
                return _targetSkin;
            }
        }

        [SerializeField]
        private Sprite _body;
        public Sprite Body
        {
            get
            {
                return _body;
            }
        }

        [SerializeField]
        private Sprite _cape;
        public Sprite Cape
        {
            get
            {
                return _cape;
            }
        }

        [SerializeField]
        private Sprite _head;
        public Sprite Head
        {
            get
            {
                return _head;
            }
        }
    }

}
