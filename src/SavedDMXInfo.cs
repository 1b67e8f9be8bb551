/*
 * DMX strings span ten channels, so the end channel is the start plus 9.
 */
using System.ComponentModel.DataAnnotations;

namespace Artnet2Twinkly
{
	public class SavedDMXInfo : SavedStringInfo
	{
		public new int GetEndChannel()
		{
			return StartChannel + 10 - 1;
		}
	}
}
