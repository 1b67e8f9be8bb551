/*
 * Stored per-string settings. GetEndChannel finds the last channel a string uses. Under the DMX
 * protocol it spans ten channels. Otherwise, when logged in, it uses the LED count of the device
 * matched by MAC address. Failing that, it uses the running StringInfo with the same device name,
 * and it returns 0 when nothing is found.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Artnet2Twinkly
{
	public class SavedStringInfo
	{
		[Key]
		public int ID { get; set; }
		[MaxLength(32)]
		public string? StringName { get; set; }
		public int StartChannel { get; set; }
		public string? IPAddress { get; set; }
		public string? MacAddress { get; set; } = null;
		public bool StreamTo { get; set; } = true;
		public decimal XYAspectRatio { get; set; } = 1;
		public decimal XZAspectRatio { get; set; } = 1;
		public bool DisableFrameLimiter { get; set; } = true;
		/// <summary>
		/// 1000/30 is 33 in integer arithmetic; SendRTFrame reads this value as frames per second.
		/// </summary>
		public int? TargetFramerate { get; set; } = 1000/30;

		public int GetEndChannel()
		{
			int end = 0;
			if (this != null)
			{
				if (DBFunctions.SettingValues.Protocol == (int)PROTOCOL_TYPE.DMX)
					return StartChannel + 10 - 1;
				if (Program.GetIsLoggedIn())
				{
					bool isAGroup = TwinklyObject.GetIsAGroup(StringName ?? "");
					if (!isAGroup)
					{
						TwinklyObject.Device? deviceInfo = TwinklyObject.GetMatchingDeviceByMacAddress(MacAddress ?? "");
						if (deviceInfo != null)
						{
							// Example: 100 LEDs with a profile of length 3, starting at channel 1,
							// end at 300.
							int totalLeds = deviceInfo.device.ledCount * deviceInfo.device.ledProfile.Length;
							end = StartChannel + totalLeds - 1;
						}
					}
					else
					{
						// A name that is a group throws instead of returning a span.
						throw new Exception("group treated as string");
					}
				}

				if (end == 0)
				{
					StringInfo? stringInfo = AllStrings.stringInfo.Where(x => x.Value?.Gestalt != null && x.Value.Gestalt.DeviceName == StringName).Select(x => x.Value).FirstOrDefault();
					if (stringInfo != null)
					{
						int totalLeds = stringInfo.Gestalt.NumberOfLeds * stringInfo.Gestalt.BytesPerLed.Value;
						end = StartChannel + totalLeds - 1;
					}
				}
			}
			return end;
		}
	}
}
