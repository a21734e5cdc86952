/*
 * Reads the on-screen touch controls through CnControls' CnInputManager. The two joystick
 * properties build a new Vector2 from an axis pair on every read. The only command this controller
 * reports is ATTACK on press down; every other query returns false.
 */
using UnityEngine;

namespace peldador.Cydevex.Controllers
{
    public class CNController : BaseController, IFishingJoystickOwner, IWalkJoystickOwner
    {
        public Vector2 WalkJoystickOffset
        {
            get
            {
                var x = CnControls.CnInputManager.GetAxis("Horizontal");
                var y = CnControls.CnInputManager.GetAxis("Vertical");

                var offset = new Vector2(x, y);
                return offset;
            }
        }

        public Vector2 FishingJoystickOffset
        {
            get
            {
                var x = CnControls.CnInputManager.GetAxis("HorizontalFishing");
                var y = CnControls.CnInputManager.GetAxis("VerticalFishing");

                var offset = new Vector2(x, y);
                return offset;
            }
        }

        /// <summary>
        /// Touch input never reports held commands, so for those ControllerManager's tests depend
        /// on the other registered controllers.
        /// </summary>
        public override bool IsMakingCommand(string commandName)
        {
            return false;
        }

        public override bool IsMakingCommandUp(string commandName)
        {
            return false;
        }

        /// <summary>
        /// The match is exact and case-sensitive: only "ATTACK" maps to the touch Attack button.
        /// </summary>
        public override bool IsMakingCommandDown(string commandName)
        {
            switch (commandName)
            {
                case "ATTACK":
                    return CnControls.CnInputManager.GetButtonDown("Attack");
            }

            return false;
        }

        public override bool IsMakingAnyCommandUp()
        {
            return false;
        }
    }
}
