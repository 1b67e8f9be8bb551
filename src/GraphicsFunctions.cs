/*
 * Builds a 24-bit bitmap from a grid region of the combined universe bytes. It copies width times
 * height times 3 bytes from the 1-based StartChannel and leaves zeros where the universe runs
 * short. Red and blue are swapped in each pixel because Format24bppRgb stores blue first in
 * memory. PadLines then widens each row to a multiple of 4 bytes before the data is copied into
 * the locked bits.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

namespace Artnet2Twinkly
{
	internal class GraphicsFunctions
	{
		/// <summary>
		/// Example: width 5 gives 15 row bytes plus 1 zero byte, so each output row is 16 bytes.
		/// </summary>
		public static byte[] PadLines(byte[] bytes, int height, int width)
		{
			int inputRowBytes = width * 3;
			int desiredModulus = 4;
			int keepChannelCount = width * 3;
			int extra = ((desiredModulus - keepChannelCount % desiredModulus) % desiredModulus);

			int newRowBytes = keepChannelCount + extra;
			byte[] newData = new byte[newRowBytes * height];
			Span<byte> bytesSpan = bytes;
			Span<byte> newDataSpan = newData;
			for (int i = 0; i < height; i++)
			{
				Span<byte> row = bytesSpan.Slice(i * inputRowBytes, inputRowBytes);
				Span<byte> newRow = newDataSpan.Slice(i * newRowBytes, keepChannelCount);
				row.CopyTo(newRow);
			}
			return newData;
		}
		public static System.Drawing.Bitmap BuildBitmapFromUniverseBytes(SavedGridInfo gridInfo)
		{
			int len = gridInfo.Width * gridInfo.Height;
			Span<byte> allUniverse = AllStrings.GetAllUniverseBytes();
			int startChannel = gridInfo.StartChannel - 1;
			int remaining = allUniverse.Length - startChannel;

			int take = Math.Min(len * 3, remaining);
			byte[] bytes = new byte[len * 3];
			allUniverse.Slice(startChannel, take).CopyTo(bytes);

			Span<byte> bytespan = bytes;

			for (int i = 0; i < bytespan.Length - 2; i += 3)
			{
				(bytespan[i + 2], bytespan[i]) = (bytespan[i], bytespan[i + 2]);
			}
			byte[] paddedBytes = PadLines(bytes, gridInfo.Height, gridInfo.Width);

			System.Drawing.Bitmap bm = new System.Drawing.Bitmap(gridInfo.Width, gridInfo.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			System.Drawing.Imaging.BitmapData bmd =
			  bm.LockBits(new System.Drawing.Rectangle(0, 0, bm.Width, bm.Height),
				ImageLockMode.WriteOnly,
				bm.PixelFormat);
			

			// Assumes the bitmap stride equals the padded row length produced by PadLines.
			Marshal.Copy(paddedBytes, 0, bmd.Scan0, paddedBytes.Length);
			bm.UnlockBits(bmd);

			return bm;
		}
	}
}
