/*
 * Application settings with their defaults. In the code here, the four advanced test values drive
 * SendFrameTest, and Protocol is compared with the DMX protocol type when sizing the channel range
 * of a string.
 */
using System;

namespace Artnet2Twinkly
{
	public class SettingValues
	{
		public int UniverseLength { get; set; } = 510;
		public bool LocalXLights { get; set; } = false;
		public bool AutodetectDDPStartChannel { get; set; } = true;
		public bool EnableStartTime { get; set; } = false;
		public DateTime? ScheduleStartTime { get; set; } = null;
		public bool EnableEndTime { get; set; } = false;
		public DateTime? ScheduleEndTime { get; set; } = null;
		public bool AutoTurnOff { get; set; } = false;
		public string IgnoreVersion { get; set; } = "";
		public string ThemeName { get; set; } = "Windows8";
		public bool DisableAutomaticLoginPrompt { get; set; } = false;
		public string DefaultFallbackMode { get; set; } = "movie";
		public int StartingUniverse { get; set; } = 1;
		public bool SortTwinklySquareMapping { get; set; } = false;
		public string? LicenseKey { get; set; } = null;
		public bool AutoStartStreaming { get; set; } = false;
		public bool SkipLicenseWarning { get; set; } = false;
		/// <summary>
		/// Only code in this assembly can change it.
		/// </summary>
		public bool AlternateTwinklySquareBroadcast { get; internal set; } = true;
		public bool UseNewInterface { get; set; } = false;
		public bool SetGroupChannelsAlphabetically { get; set; } = false;
		/// <summary>
		/// Defaults to an empty array, not null.
		/// </summary>
		public string?[] InstallationsFilter { get; set; } = new string?[0];

		public bool EnableAdvancedTest { get; set; } = false;
		public bool IncrementAdvanceTest { get; set; } = false;
		public int AdvancedTestStartIndex { get; set; } = 1;
		/// <summary>
		/// Wrap point for the advanced test offset; it is also passed to
		/// FillFrameWithRepeatingOffset as the repeat interval.
		/// </summary>
		public int AdvancedTestInterval { get; set; } = 20;
		public int Protocol { get; set; } = 1;
		public bool UniverseMode { get; set; } = false;
		public string DefaultExportType { get; set; } = EXPORT_TYPE.XLIGHTS;
		public string TwinklyWebApiUrl { get; set; } = "https://api.twinkly.com/v2/";
	}
}
