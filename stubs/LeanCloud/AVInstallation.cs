// A stand-in for the LeanCloud SDK and its server, written for this project.

namespace LeanCloud
{
	/// <summary>
	/// A row of the class "_Installation": a device that pushes can reach. The game only queries
	/// them (AVPush's Query); a test makes one by setting its fields and saving it.
	/// </summary>
	public class AVInstallation : AVObject
	{
		public AVInstallation() : base("_Installation")
		{
		}

		public static AVQuery<AVInstallation> Query
		{
			get { return new AVQuery<AVInstallation>("_Installation"); }
		}
	}
}
