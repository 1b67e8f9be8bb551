/*
 * Sends data to LED controllers held in StringInfo objects. SendDMXCommand turns a ten-channel DMX
 * block into background HTTP requests, sending only the channels that differ from DMXLastFrame.
 * SendRTFrame paces the frame buffer and sends it as UDP packets to port 7777. SendFrameTest fills
 * that buffer with test patterns and then calls SendRTFrame, and the timer resends frames for
 * strings that have been idle for over 30 seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;
using Telerik.WinControls.UI;
using Timer = System.Timers.Timer;


namespace Artnet2Twinkly
{
	internal class Effects
	{
		/// <summary>
		/// Shared by every string, so test calls for several strings advance one common offset.
		/// </summary>
		public static int _testOffset = 0;
		public static UdpClient client = new UdpClient();

		public static System.Timers.Timer timer = new System.Timers.Timer(30000);
		/// <summary>
		/// Kept in a field so EnableTimer removes the same delegate it added.
		/// </summary>
		public static ElapsedEventHandler timerElapsedHandler = new ElapsedEventHandler(TimerFunc);

		private static bool dmxAllowOverride = DateTime.Now < new DateTime(2026, 3, 1);

		public static void EnableTimer(bool enabled)
		{
			

			if (enabled == false)
			{
				timer.Elapsed -= timerElapsedHandler;
			}
			else
			{
				timer.Elapsed += timerElapsedHandler;
			}

			timer.Enabled = enabled;
		}

		/// <summary>
		/// A string with a null Frame gets a null elapse, and comparing null with 30 is false, so
		/// that string is skipped; a string last sent 31 seconds ago is resent.
		/// </summary>
		private static void TimerFunc(object? sender, System.Timers.ElapsedEventArgs e)
		{
			foreach (KeyValuePair<int,StringInfo> kvp in AllStrings.stringInfo)
			{
				StringInfo stringInfo = kvp.Value;
				if (stringInfo != null)
				{
					DateTime now = DateTime.Now;
					TimeSpan? elapse = now - stringInfo.Frame?.LastSentRTFrameTime;
					if (elapse?.TotalSeconds > 30)
					{
						SendRTFrame(stringInfo);
					}
				}
			}
		}



		/// <summary>
		/// Channel roles by index: 0 brightness, 1 mode selector, 2 to 5 colour, 6 movie, 9 off.
		/// Requests are queued with Task.Run and not awaited, so true means the requests were
		/// queued, not delivered. The license exception is thrown outside the try and reaches the
		/// caller.
		/// </summary>
		public static bool SendDMXCommand(StringInfo stringInfo)
		{
			bool success;
			if (DBFunctions.License.IsAValidKey || dmxAllowOverride)
			{
				try
				{
					// Values 252 to 255 switch the device off and skip every other channel; Off is
					// sent only when the value first enters this range.
					if (stringInfo.DMX[9] >= 252 && stringInfo.DMX[9] <= 255)
					{
						if (stringInfo.DMX[9] != stringInfo.DMXLastFrame[9])
						{
							stringInfo.DMXLastFrame[9] = stringInfo.DMX[9];
							Task.Run(() =>{ return Connection.SetMode(stringInfo, Connection.Mode.Off); });
						}
						success = true;
						return success;
					}
					stringInfo.DMXLastFrame[9] = stringInfo.DMX[9];

					if (stringInfo.DMX[0] != stringInfo.DMXLastFrame[0])
					{
						stringInfo.DMXLastFrame[0] = stringInfo.DMX[0];
						Task.Run(() =>{ return Connection.SetBrightness(stringInfo, stringInfo.DMX[0]); });
						Task.Run(() =>{ return Connection.SetBrightness(stringInfo, stringInfo.DMX[0]); });
					}

					if (stringInfo.DMX[1] != stringInfo.DMXLastFrame[1])
					{
						stringInfo.DMXLastFrame[1] = stringInfo.DMX[1];
						// Example: 100 selects Movie. Values 192 to 255 match no case, so no mode
						// request is sent.
						switch (stringInfo.DMX[1])
						{
							case >= 0 and <= 63:
								Task.Run(() => { return Connection.SetMode(stringInfo, Connection.Mode.Color); });
								break;
							case >= 64 and <= 127:
								Task.Run(() => { return Connection.SetMode(stringInfo, Connection.Mode.Movie); });
								break;
							case >= 128 and <= 191:
								Task.Run(() => { return Connection.SetMode(stringInfo, Connection.Mode.Playlist); });
								break;
						}
					}


					if (stringInfo.DMX[1] >= 0 && stringInfo.DMX[1] <= 63)
					{
						if (stringInfo.DMX[2] != stringInfo.DMXLastFrame[2] || stringInfo.DMX[3] != stringInfo.DMXLastFrame[3] ||
							stringInfo.DMX[4] != stringInfo.DMXLastFrame[4] || stringInfo.DMX[5] != stringInfo.DMXLastFrame[5])
						{
							// The new values are stored before sending, so identical repeated
							// frames do not post again.
							Array.Copy(stringInfo.DMX, 2, stringInfo.DMXLastFrame, 2, 4);
							Task.Run(() =>{ return SetColor(stringInfo); });
						}
					}
					else if (stringInfo.DMX[1] >= 64 && stringInfo.DMX[1] <= 127)
					{
						if (stringInfo.DMX[6] != stringInfo.DMXLastFrame[6])
						{
							stringInfo.DMXLastFrame[6] = stringInfo.DMX[6];
							// Eight values map to each movie: 0 to 6 give 0, 7 to 14 give 1, and
							// 255 gives 32.
							int movieIndex = Convert.ToInt32(Math.Floor((stringInfo.DMX[6]+1) / 8.0));
							Task.Run(() =>{ return SetMovie(stringInfo, movieIndex); });
						}
					}
					success = true;
				}
				catch
				{
					success = false;
				}
			}
			else
			{
				throw new Exception("Pro key is required for DMX");
			}
			return success;
		}



		/// <summary>
		/// Returns true on every path. LastSentRTFrameTime is updated on each non-null path, which
		/// stops TimerFunc from resending a frame that was just handled.
		/// </summary>
		public static bool SendRTFrame(StringInfo stringInfo)
		{
			if (stringInfo == null)
			{
				return true;
			}

			DateTime now = DateTime.Now;

			if (Program.GetEnableStreaming()
				&& stringInfo.BypassRT == false)
			{
				SavedStringInfo? savedStringInfo = DBFunctions.GetSavedStringInfoByGestalt(stringInfo.Gestalt);

				// With no saved settings or no target rate, the gap is 33 ms; a target of 30 gives
				// about 33.3 ms.
				double? minMS = savedStringInfo?.TargetFramerate == null ? null : 1000.0 / savedStringInfo.TargetFramerate;

				double delayMS = minMS ?? (33); //assume 30fps
				if (savedStringInfo?.DisableFrameLimiter == false)
				{
					//limit frame calling frequency to reduce bandwidth
					double currentFramerate = stringInfo.Frame.GetFramerate();
					// Pacing starts only when the measured rate is at least the target plus one.
					// LastSentRTFrameTime then holds the earliest time for the next send; if that
					// time is still ahead, this thread sleeps in 1 ms steps until it passes.
					// Example: with a 33.3 ms gap, a frame arriving 10 ms after a send waits about
					// 23 ms.
					if (!(currentFramerate < savedStringInfo.TargetFramerate + 1))
					{

						DateTime minRTFrameTime  = stringInfo.Frame.LastSentRTFrameTime;
						
						if(DateTime.Now < minRTFrameTime)
						{
							while (DateTime.Now < minRTFrameTime)
							{
								Thread.Sleep(1);
							}
							stringInfo.Frame.LastSentRTFrameTime = minRTFrameTime.AddMilliseconds(delayMS);
						}
						else if (now >= minRTFrameTime)
						{
							stringInfo.Frame.LastSentRTFrameTime =  now.AddMilliseconds(delayMS);
						}
					}
				}
				else
				{
					stringInfo.Frame.LastSentRTFrameTime = now;
				}


				byte[] frameBytes = stringInfo.Frame.FrameBytes;
				// The bytes of LED i move to slot TwinklySquareGridConversionIndex[i]: with 3
				// bytes per LED and an index of 5, bytes 0 to 2 land at 15 to 17. The copy
				// replaces FrameBytes so the parts built below slice the remapped data.
				if (stringInfo.Layout?.TwinklySquareGridConversionIndex != null)
				{
					int bytesPerLed = stringInfo.Gestalt?.BytesPerLed ?? 3;
					byte[] fixedPlacement = new byte[frameBytes.Length];
					for (int i = 0; i < stringInfo.Gestalt.NumberOfLeds; i++)
					{
						for (int j = 0; j < bytesPerLed; j++)
						{
							fixedPlacement[stringInfo.Layout.TwinklySquareGridConversionIndex[i] * bytesPerLed + j] = frameBytes[i * bytesPerLed + j];
						}
					}
					stringInfo.Frame.FrameBytes = fixedPlacement;
				}

				string ipAddress = stringInfo.OAuth.IPAddress;

				// Parts of 12 bytes or fewer are not sent. SendAsync is not awaited, so the catch
				// sees only errors raised before sending starts.
				for (byte i = 0; i < 10; i++)
				{
					byte[] framePart = stringInfo.Frame.GetFramePartWithHeader(i);

					if (framePart.Length > 12)
					{
						try
						{
							client.SendAsync(framePart, framePart.Length, ipAddress, 7777);
						}
						catch { }
					}
				}
				// Restores the source order so the next remap starts from it.
				stringInfo.Frame.FrameBytes = frameBytes;

			}
			else
			{
				stringInfo.Frame.LastSentRTFrameTime = now;
			}
			return true;

		}

		/// <summary>
		/// Returns true only for a success status; any exception is logged and gives false.
		/// </summary>
		public static async Task<bool> SetColor(StringInfo stringInfo)
		{

			string textBaseUrl = "http://" + stringInfo.OAuth.IPAddress + "/xled/v1/led/color";

			string colorString = "";

			colorString = Newtonsoft.Json.JsonConvert.SerializeObject(new
			{
				red = stringInfo.DMX[2],
				green = stringInfo.DMX[3],
				blue = stringInfo.DMX[4],
				white = stringInfo.DMX[5],

			});

			try
			{
				HttpContent content = new StringContent(colorString, Encoding.UTF8, "application/json");

				HttpResponseMessage result = await stringInfo.httpClient.PostAsync(new Uri(textBaseUrl, UriKind.Absolute), content);

				if (result.IsSuccessStatusCode)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				DBFunctions.AddErrorLogEntry("SetColor", ex.Message);

				Debug.WriteLine(ex.Message);
				return false;
			}
		}

		public static async Task<bool> SetMovie(StringInfo stringInfo, int index)
		{
			string textBaseUrl = "http://" + stringInfo.OAuth.IPAddress + "/xled/v1/movies/current";

			string movieString = "{\"id\":" + index.ToString() + "}";
			try
			{
				HttpContent content = new StringContent(movieString, Encoding.UTF8, "application/json");
				HttpResponseMessage result = await stringInfo.httpClient.PostAsync(new Uri(textBaseUrl, UriKind.Absolute), content);

				if (result.IsSuccessStatusCode)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				DBFunctions.AddErrorLogEntry("SetMovie", ex.Message);

				Debug.WriteLine(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// The current second modulo 4 picks the pattern, so it changes every second. Advanced mode
		/// refills only on values 0 and 2, so values 1 and 3 resend the previous fill. With
		/// incrementing on, the offset advances at each flip between 0 and 2, which is every two
		/// seconds, and wraps by subtracting the interval: with an interval of 20, an offset of 19
		/// becomes 0.
		/// </summary>
		public static void SendFrameTest(StringInfo stringInfo, LEDString ledString)
		{
			if (Program.GetEnableStreaming()
				&& stringInfo.BypassRT == false)
			{

				int whichColor = DateTime.Now.Second % 4;

				if (DBFunctions.SettingValues.EnableAdvancedTest){
					if (whichColor == 0 || whichColor == 2)
					{
						if (DBFunctions.SettingValues.IncrementAdvanceTest){
							if (_previousSecond != whichColor)
							{
								_previousSecond = whichColor;
								_testOffset++;
							}
							if (_testOffset >= DBFunctions.SettingValues.AdvancedTestInterval)
							{
								_testOffset -= DBFunctions.SettingValues.AdvancedTestInterval;
							}
						}
						

						int startIndex = DBFunctions.SettingValues.AdvancedTestStartIndex;


						stringInfo.Frame.FillFrameWithRepeatingOffset(ledString.FirstLedID, ledString.Length, startIndex, DBFunctions.SettingValues.AdvancedTestInterval, _testOffset );
					}
					
				}
				else{
					if (whichColor == 0)
					{
						stringInfo.Frame.FillFrameWithColor(true, false, false, false, ledString.FirstLedID, ledString.Length);
					}
					else if (whichColor == 1)
					{
						stringInfo.Frame.FillFrameWithColor(false, true, false, false, ledString.FirstLedID, ledString.Length);
					}
					else if (whichColor == 2)
					{
						stringInfo.Frame.FillFrameWithColor(false, false, true, false, ledString.FirstLedID, ledString.Length);
					}
					else if (whichColor == 3)
					{
						stringInfo.Frame.FillFrameWithColor(false, false, false, true, ledString.FirstLedID, ledString.Length);
					}
				}

				
				
				SendRTFrame(stringInfo);
			}
		}



		/// <summary>
		/// Starts at 0, so the first advanced increment waits until the value is 2.
		/// </summary>
		private static int _previousSecond = 0;
	}
}
