/*
 * Declares string-to-string Encrypt and Decrypt operations.
 */
namespace peldador.Utils.Security
{
	public interface ICryptoProcessor
	{
		string Decrypt(string value);
		string Encrypt (string value);
	}
}
