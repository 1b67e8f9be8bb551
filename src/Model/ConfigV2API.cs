/*
 * Lets the user set a device's LED colour order. A dialog asks for a permutation of RGB, or of
 * WRGB when the device has four bytes per LED. A valid answer is POSTed as color_order to the
 * device's local v2 LED config endpoint, and a message box reports the outcome.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace Artnet2Twinkly
{
    public static class ConfigV2API
    {
        // Asks for the LED colour order (e.g. GRB, or WRGB on RGBW devices) and stores it on the device.
        public static async Task HackColor(StringInfo stringInfo)
        {
            // A missing BytesPerLed counts as 3.
            string channels = (stringInfo.Gestalt?.BytesPerLed ?? 3) == 4 ? "WRGB" : "RGB";
            string input = Microsoft.VisualBasic.Interaction.InputBox("Enter the colour order of the lights on this device, using each of the letters " + channels + " once (for example " + new string(channels.Reverse().ToArray()) + ").", "Set Color Order", channels, 0, 0);
            // InputBox returns an empty string on Cancel, so cancelling leaves quietly.
            if (input == "")
                return;

            string colorOrder = input.Trim().ToUpperInvariant();
            // Only a permutation passes: "grb" becomes GRB and is accepted, "RRG" fails the
            // distinct count and "RGW" fails the letter check.
            if (colorOrder.Length != channels.Length || colorOrder.Distinct().Count() != channels.Length || colorOrder.Any(c => !channels.Contains(c)))
            {
                MessageBox.Show("Illegal value entered");
                return;
            }

            string textBaseUrl = "http://" + stringInfo.OAuth.IPAddress + "/xled/v2/led/config";
            try
            {
                HttpContent body = new StringContent(new JObject { ["color_order"] = colorOrder }.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json");
                HttpResponseMessage result = await stringInfo.httpClient.PostAsync(new Uri(textBaseUrl, UriKind.Absolute), body);
                if (result.IsSuccessStatusCode)
                    MessageBox.Show("Color order set to " + colorOrder + ".");
                else
                    MessageBox.Show("Sorry, but setting the color order failed.");
            }
            catch (Exception ex)
            {
                DBFunctions.AddErrorLogEntry("HackColor", ex.Message);
                MessageBox.Show("Sorry, but setting the color order failed.");
            }
        }
    }
}
