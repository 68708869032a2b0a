// Stands in for Google Play's licensing service (checkLicense, answered through verifyLicense(code, signedData, signature)).
// The service can't be reached here, so every check is answered "not licensed", with no signed data or signature.
using System;

namespace Licensing
{
	public static class LicenseResponse
	{
		public const int LICENSED = 0x0;
		public const int NOT_LICENSED = 0x1;
	}

	public class LicensingService
	{
		public void CheckLicense(long nonce, Action<int, string, string> listener)
		{
			listener(LicenseResponse.NOT_LICENSED, null, null);
		}
	}
}
