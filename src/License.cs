/*
 * Holds license fields and builds them from a key string. DecodeLicenseKey returns an unlicensed
 * instance with IsAValidKey false for an empty key or for any decoding failure. IsExpired treats a
 * null expiration date as not expired.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Helpers;

namespace Artnet2Twinkly
{
	public class License
	{
		public DateTime? ExpirationDate { get; set; }
		public string? LicensedTo { get; set; }
		public string? RenewalMessage { get; set; }
		public bool EnablePro { get; set; } = true;
		public bool DisableUpdateCheck { get; set; } = false;

		public bool IsAValidKey { get; set; } = false;

		public bool IsExpired()
		{
			return (ExpirationDate == null ? DateTime.Now.AddDays(1) : (DateTime)ExpirationDate) < DateTime.Now;
		}

		public License DecodeLicenseKey(string licenseKey)
		{
			if (string.IsNullOrEmpty(licenseKey))
				return new License { ExpirationDate = null, LicensedTo = "unlicensed or invalid license.", RenewalMessage = "email licensing@vendor.example to inquire about purchasing a pro key.  Pro support is limited to one device while unregistered.", IsAValidKey = false };
			try
			{
				// The key loses its first character, each '-' becomes 'G', and up to two '=' are
				// added. The Base64 bytes are then XORed with 127 and reversed before being read
				// as ASCII JSON.
				string raw = licenseKey.Substring(1);
				// Replace '-' with 'G' before decoding the Base64 text
				raw = raw.Replace("-", "G");
				// Pad the string to multiple of 4
				if (raw.Length % 4 != 0)
				{
					raw += "=";
				}
				if (raw.Length % 4 != 0)
				{
					raw += "=";
				}
				byte[] intermediate = Convert.FromBase64String(raw);

				List<byte> intermediateList = new List<byte>();
				for (int i = 0; i < intermediate.Length; i++)
				{
					intermediateList.Insert(0, (byte)(intermediate[i] ^ (byte)127));
				}

				string asciiName = Encoding.ASCII.GetString(intermediateList.ToArray());

				License deserialized = Json.Decode<License>(asciiName);
				// A key stays valid until one day after its expiration date; a null date makes the
				// comparison false, so the key is invalid.
				deserialized.IsAValidKey = deserialized.ExpirationDate >= DateTime.Now.AddDays(-1);
				return deserialized;
			}
			catch
			{
				return DecodeLicenseKey(null);
			}
		}
	}
}
