/*
 * Keeps an 8-bit indexed WPF WriteableBitmap together with a reusable byte buffer of its pixels
 * and a 65-color palette built at construction. CreateBitmap must run first. It fixes the size and
 * stride and creates the bitmap that every other method reads or writes. Scroll, ScrollDown and
 * GetViewBuffer each copy the whole bitmap into the shared buffer first, so the buffer mirrors the
 * last snapshot. BitmapRefresh rebuilds the bitmap from that snapshot under a new palette.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
	public class MyWriteableBitmap
	{
		/// <summary>
		/// Replaced rather than modified by CreateBitmap and BitmapRefresh, so callers showing an
		/// earlier instance must switch to the returned one.
		/// </summary>
		private WriteableBitmap _writableBitmap;
		/// <summary>
		/// Shared scratch buffer of one byte per pixel, overwritten by each full copy and handed
		/// out by GetViewBuffer.
		/// </summary>
		private byte[] _pixelData;
		private BitmapPalette _palette;
		private int _viewStride;
		private int _width;
		private int _height;


		public MyWriteableBitmap()
		{
			MakePalette();
		}
		
		public BitmapSource CreateBitmap(int width, int height)
		{
			try
			{
				_height = height;
				_width = width;
				PixelFormat pixelFormat = PixelFormats.Indexed8;
				// Indexed8 has 8 bits per pixel, so the stride equals the width in bytes: width
				// 500 gives (4000 + 7) / 8 = 500.
				_viewStride = ((_width * pixelFormat.BitsPerPixel) + 7) / 8;
				// The new buffer is all zero, so the first image shows palette index 0, which is
				// white in the built-in palette.
				_pixelData = new byte[_viewStride * _height];

				BitmapSource bitmapSource = BitmapSource.Create(_width, _height, 96, 96, System.Windows.Media.PixelFormats.Indexed8, _palette, _pixelData, _viewStride);
				_writableBitmap = new WriteableBitmap(bitmapSource);

				return _writableBitmap;
			}
			catch (Exception)
			{
				// Any exception during creation is swallowed and reported as a null result.
				return null;
			}
		}

		/// <summary>
		/// Recreates the bitmap with a new palette, keeping the current pixel data.
		/// </summary>
		/// <param name="palette"></param>
		public BitmapSource BitmapRefresh(BitmapPalette palette)
		{
			_palette = palette;

			// need to store the pixel data before things are set up
			int pixelWidth = _writableBitmap.PixelWidth;
			int pixelHeight = _writableBitmap.PixelHeight;

			if (_pixelData == null)
			{
				_pixelData = new byte[pixelWidth * pixelHeight];
			}
			_writableBitmap.CopyPixels(new Int32Rect(0, 0, pixelWidth, pixelHeight), _pixelData, _viewStride, 0);

			//Make a new one with the new palette
			BitmapSource bmp = BitmapSource.Create(pixelWidth, pixelHeight, 96, 96, System.Windows.Media.PixelFormats.Indexed8, _palette, _pixelData, _viewStride);
			// A new WriteableBitmap object is returned, and the previous one keeps the old palette
			// and receives no further writes.
			_writableBitmap = new WriteableBitmap(bmp);

			return _writableBitmap;
		}

		public void Scroll(int length)
		{
			// needs to always keep the map, otherwise it is necessary to fetch the entire thing for realtime
			if (_pixelData == null)
			{
				_pixelData = new byte[_writableBitmap.PixelWidth * _writableBitmap.PixelHeight];
			}
			_writableBitmap.CopyPixels(new Int32Rect(0, 0, _writableBitmap.PixelWidth, _writableBitmap.PixelHeight), _pixelData, _viewStride, 0);

			// Buffer offset length makes destination column x take source column x + length, which
			// shifts the image left by length columns while the rightmost length columns keep
			// their old pixels. With width 500 and length 3, columns 0 to 496 receive columns 3 to
			// 499.
			_writableBitmap.WritePixels(new Int32Rect(0, 0, _writableBitmap.PixelWidth - length, _writableBitmap.PixelHeight), _pixelData, _viewStride, length);
		}

		public void ScrollDown(int length)
		{
			// needs to always keep the map, otherwise it is necessary to fetch the entire thing for realtime
			if (_pixelData == null)
			{
				_pixelData = new byte[_writableBitmap.PixelWidth * _writableBitmap.PixelHeight];
			}
			_writableBitmap.CopyPixels(new Int32Rect(0, 0, _writableBitmap.PixelWidth, _writableBitmap.PixelHeight), _pixelData, _viewStride, 0);

			// This overload treats the rectangle as a region of the buffer and writes it starting
			// at destination row length, shifting the image down; the top length rows keep their
			// old pixels.
			_writableBitmap.WritePixels(new Int32Rect(0, 0, _writableBitmap.PixelWidth, _writableBitmap.PixelHeight - length), _pixelData, _viewStride, 0, length);
		}

		public void Write(Int32Rect rect, Array arr, int stride, int offset)
		{
			// rect selects the bitmap area to update, and offset is the index in arr where that
			// area's first pixel lies.
			_writableBitmap.WritePixels(rect, arr, stride, offset);
		}

		public byte[] GetViewBuffer()
		{
			if (_pixelData == null)
			{
				_pixelData = new byte[_writableBitmap.PixelWidth * _writableBitmap.PixelHeight];
			}

			_writableBitmap.CopyPixels(new Int32Rect(0, 0, _writableBitmap.PixelWidth, _writableBitmap.PixelHeight), _pixelData, _viewStride, 0);

			// Returns the shared buffer itself, so a later scroll or call here overwrites what the
			// caller holds.
			return _pixelData;
		}

		private void MakePalette()
		{
			List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>(65);

			// Entries 0 to 63 form a gray ramp from white downward: index i has each channel 255 -
			// 4i, so index 63 is 3, 3, 3 and the red entry lands at index 64.
			for (int i = 0; i < 64; i++)
			{
				var color = new Color();
				color.A = 255;
				color.R = (byte)(255 - i * 4);
				color.G = (byte)(255 - i * 4);
				color.B = (byte)(255 - i * 4);
				colors.Add(color);
			}

			// Last palette entry is red
			Color sat = new Color();
			sat.A = 255;
			sat.R = 255;
			sat.G = 0;
			sat.B = 0;
			colors.Add(sat);

			// Create a BitmapPalette
			_palette = new BitmapPalette(colors);
		}

		public int PixelHeight
		{
			// Falls back to the size passed to CreateBitmap once Release has dropped the bitmap.
			get { return _writableBitmap != null ? _writableBitmap.PixelHeight : _height; }
		}

		public int PixelWidth
		{
			get { return _writableBitmap != null ? _writableBitmap.PixelWidth : _width; }
		}

		public int ViewStride
		{
			get { return _viewStride; }
		}

		public BitmapPalette Palette
		{
			get { return _palette; }
		}

		public void ClearBitmap()
		{
			_pixelData = null;
			// A fresh zeroed buffer sets every pixel to palette index 0.
			_pixelData = new byte[_writableBitmap.PixelWidth * _writableBitmap.PixelHeight];
			_writableBitmap.WritePixels(new Int32Rect(0, 0, _writableBitmap.PixelWidth, _writableBitmap.PixelHeight), _pixelData, _viewStride, 0);
		}
		public void Release()
		{
			// After this only the properties still work until CreateBitmap runs again.
			_pixelData = null;
			_writableBitmap = null;
		}
	}
}
