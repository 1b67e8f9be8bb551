/*
 * Grid definition whose channel span is three bytes per cell, plus a reference to the live view
 * form showing it, set through SetForm and read through GetForm.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Artnet2Twinkly
{
	public class SavedGridInfo
	{
		[Key]
		public int ID { get; set; }
		public string? GridName { get; set; }		
		public decimal XYAspectRatio { get; set; } = 1;

		public int StartChannel { get; set; }

		public int Height { get; set; }
		public int Width { get; set; }

		public int GetEndChannel()
		{
			// Example: a 10 by 10 grid starting at channel 1 ends at 300.
			return StartChannel + Height * Width * 3 - 1;
		}

		private frmLiveView? _frmLiveView { get; set; }

		public void SetForm(frmLiveView? frmLiveView)
		{
			_frmLiveView = frmLiveView;
		}
		public frmLiveView? GetForm()
		{
			return _frmLiveView;
		}
	}
}
