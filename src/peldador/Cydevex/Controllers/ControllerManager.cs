/*
 * Static registry of input controllers. AddController appends to a shared list, and each Test
 * method asks every registered controller and returns true if any of them reports the command.
 * Registration order matters only for GetController, which returns the first controller that
 * matches the type.
 */
using System.Collections.Generic;
using peldador.Utils;

namespace peldador.Cydevex.Controllers
{
	public static class ControllerManager
	{
		private static List<BaseController> sControllers = new List<BaseController>();

		public static T GetController<T>()
			where T : BaseController
		{
			// Returns the earliest-added controller whose type is T or derives from T.
			return (T) sControllers.First(controller => controller is T);
		}

		public static void AddController(BaseController controller)
		{
			// Duplicates are kept. The Test methods only OR the results together, so a controller
			// added twice does not change their answers.
			sControllers.Add(controller);
		}

		public static bool TestCommand(string commandName)
		{
			var commandTest = false;
			// The loop does not stop at the first hit, so every controller is queried on each
			// call.
			foreach (var controller in sControllers)
			{
				if (controller.IsMakingCommand(commandName))
					commandTest = true;
			}
			return commandTest;
		}
		
		public static bool TestCommandUp(string commandName)
		{
			var commandTest = false;
			foreach(var controller in sControllers)
			{
				if(controller.IsMakingCommandUp(commandName))
					commandTest = true;
			}
			return commandTest;
		}
		
		public static bool TestCommandDown(string commandName)
		{
			var commandTest = false;
			foreach(var controller in sControllers)
			{
				if(controller.IsMakingCommandDown(commandName))
					commandTest = true;
			}
			return commandTest;
		}

		public static bool TestAnyCommandUp()
		{
			var commandTest = false;
			foreach (var controller in sControllers)
			{
				if (controller.IsMakingAnyCommandUp())
					commandTest = true;
			}
			return commandTest;
		}
	}
}
