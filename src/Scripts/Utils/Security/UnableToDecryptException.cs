/*
 * Defines an exception type that adds no members to Exception.
 */
using System;

namespace peldador.Utils.Security
{
	public class UnableToDecryptException : Exception
	{
	}
}
