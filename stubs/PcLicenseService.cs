// Stand-in for the PC licence service, which is outside code that cannot be had here.
// It always refuses: nothing makes it grant a licence.
namespace PcLicensing
{
	public class PcLicenseService
	{
		/// <summary>
		/// Asks for the named program's licence; the stand-in never grants one.
		/// </summary>
		public static bool Connect(string productName)
		{
			return false;
		}

		/// <summary>
		/// Hands the named program's licence back; the stand-in granted none, so it holds nothing.
		/// </summary>
		public static void Finish(string productName)
		{
		}
	}
}
