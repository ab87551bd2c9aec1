using UnityEngine;

namespace DALVERO.Core
{
	/// <summary>
	/// Numbers skip 1 and 4; keep the explicit values, since stored settings hold the integer.
	/// </summary>
	public enum BuildMode
	{
		/// <summary>
		/// Official Build (.ipa for iOS)
		/// </summary>
		Final = 0,
		/// <summary>
		/// Internal QA release, the (.ipa for iOS)
		/// </summary>
		Release = 2,
		/// <summary>
		/// Profile build - testing performance, build script excludes dev tools
		/// </summary>
		Profile = 3,
		/// <summary>
		/// Debug build - build script excludes dev tools
		/// </summary>
		Debug = 5,
	};

	public enum BuildPlatform
	{
		StandaloneWindows = 0,
		StandaloneOSX = 1,
		WebPlayer = 2,
		iOS = 3,
		Android = 4,
		WebGL = 5,
		StandaloneLinux = 6,
	}

	public enum NetworkingBuildMode
	{
		/// <summary>
		/// Negative value; an unset field defaults to 0, which is Development, not this.
		/// </summary>
		Experimental = -1,
		Development = 0,
		Staging = 1,
		Live = 2,
	}
}
