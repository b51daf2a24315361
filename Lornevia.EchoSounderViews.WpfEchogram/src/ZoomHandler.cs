/*
 * Links a ZoomRectangle drawn on the echogram to a set of zoom parameters: depth start and range,
 * start and stop ping, an activity state and a pinned flag. Mouse handlers move _zoomActive from 1
 * to 2 on mouse down, and to 3 on mouse up or leave. Moving or resizing the rectangle runs
 * zoomRectangle_OnZoomResized, which converts its edges into parameters through the data model's
 * pixel conversions, using SidescanZoomChanged in sidescan mode. RedrawZoom works the other way,
 * clamping the depth parameters and resizing the rectangle. EchogramDataModel and Parent must be
 * set, and AddParametersToOwner called, before any handler runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.EchoSounderViews.WpfEchogram.Echogram;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
	class ZoomHandler
	{
		/// <summary>
		/// Edge positions from the previous conversion; an edge counts as moved only when it
		/// differs by more than 0.1 pixel, so recalculation is limited to edges that changed.
		/// </summary>
		private double _lastZoomTopPixel;
		private double _lastZoomBottomPixel;
		/// <summary>
		/// These two are written only in the sidescan path, which reuses them as the horizontal
		/// edges when it repositions the rectangle.
		/// </summary>
		private double _lastZoomLeftPixel;
		private double _lastZoomRightPixel;
		private double _lastZoomStartPixel;
		private double _lastZoomStopPixel;
		#region Parameters

		private readonly IntParameter _zoomActive = new IntParameter();
		private readonly DoubleParameter _zoomRange = new DoubleParameter();
		private readonly DoubleParameter _zoomRangeStart = new DoubleParameter();
		private readonly IntParameter _zoomStartPing = new IntParameter();
		private readonly IntParameter _zoomStopPing = new IntParameter();
		/// <summary>
		/// When 1, the ping parameters are stored relative to the current ping; otherwise they are
		/// absolute ping numbers.
		/// </summary>
		private readonly IntParameter _zoomPinned = new IntParameter();
		/// <summary>
		/// Set to 1, or to 2 at drag start, and straight back to 0, so every change appears to
		/// listeners as a value transition.
		/// </summary>
		private readonly IntParameter _zoomChanged = new IntParameter();
		
 		#endregion
		private ZoomRectangle _zoomRectangle;

		public ZoomHandler(ZoomRectangle zoomRectangle)
		{
			_zoomRectangle = zoomRectangle;
			// Release removes both of these handlers.
			_zoomRectangle.StartDrag += ZoomRectangle_StartDrag;
			_zoomRectangle.OnZoomResized += zoomRectangle_OnZoomResized;
		}

		public EchogramDataModel EchogramDataModel { get; set; }
		
		public Control Parent { get; set; }
		
		internal void AddParametersToOwner(Action<ParameterBase> adder)
		{
			adder(_zoomActive.Initialize(ParameterText.Echogram.ZoomActiveString, "Zoom view opened", 0, 0, 5, 0));
			adder(_zoomRange.Initialize(ParameterText.Echogram.ZoomRangeString, "Range of zoom view", 350));
			adder(_zoomRangeStart.Initialize(ParameterText.Echogram.ZoomRangeStartString, "Start range of zoom view", 0));
			adder(_zoomStartPing.Initialize(ParameterText.Echogram.ZoomStartPingString, "Start ping for zoom view", -100));
			adder(_zoomStopPing.Initialize(ParameterText.Echogram.ZoomStopPingString, "Stop ping for zoom view", 0));

			adder(_zoomPinned.Initialize(ParameterText.Echogram.ZoomPinnedString, "Zoom view is pinned", 1, 0, 1, 1));
			adder(_zoomChanged.Initialize(ParameterText.Echogram.ZoomChangedString, "Zoom view is updated and needs redraw", 0, 0, 2, 0));

			_zoomActive.ValueChanged += zoomActive_ValueChanged;
			_zoomPinned.ValueChanged += zoomPinned_ValueChanged;
		}

		/// <summary>
		/// Switching pinned converts the stored pings between absolute and relative form using
		/// CurrentPingNumber2. With current ping 1000, pinning turns start 900 into -100, and
		/// unpinning turns -100 back into 900. The sign checks skip values already in the target
		/// form; stop ping 0 counts as relative and becomes 1000 when unpinned.
		/// </summary>
		private void zoomPinned_ValueChanged(int parameterValue, ulong time)
		{
			if (_zoomPinned == 1)
			{
				if (_zoomStartPing > 0)
				{
					_zoomStartPing.Set(_zoomStartPing - (int)EchogramDataModel.CurrentPingNumber2);
				}
				if (_zoomStopPing > 0)
				{
					_zoomStopPing.Set(_zoomStopPing - (int)EchogramDataModel.CurrentPingNumber2);
				}
			}
			else
			{
				if (_zoomStartPing < 0)
				{
					_zoomStartPing.Set(_zoomStartPing + (int)EchogramDataModel.CurrentPingNumber2);
				}
				if (_zoomStopPing <= 0)
				{
					_zoomStopPing.Set(_zoomStopPing + (int)EchogramDataModel.CurrentPingNumber2);
				}
			}
		}

		/// <summary>
		/// State 3 recomputes the parameters from the rectangle's present position, and state 4
		/// only finishes the rectangle.
		/// </summary>
		private void zoomActive_ValueChanged(int parameterValue, ulong time)
		{
			if (parameterValue == 3)
			{
				zoomRectangle_OnZoomResized(_zoomRectangle);
			}
			if (parameterValue == 4)
			{
				_zoomRectangle.CreateFinished();
			}
		}
		/// <summary>
		/// Leaving the view while drawing ends the drawing at the leave point. A drag in progress
		/// gets the flag true only when that point lies outside Parent's bounds, edges included.
		/// </summary>
		internal void EchogramViewMouseLeave(object sender, MouseEventArgs e)
		{
			if (_zoomActive == 2)
			{
				_zoomActive.Set(3);
				Point pt = e.GetPosition((IInputElement)sender);
				_zoomRectangle.SetPosition(-20, -20, pt.X, pt.Y);
				_zoomRectangle.CreateFinished();
			}

			if (_zoomRectangle.IsDragged())
			{
				Point pt = e.GetPosition((IInputElement)sender);
				if (pt.X > 0 && pt.X < Parent.ActualWidth && pt.Y > 0 && pt.Y < Parent.ActualHeight)
				{
					_zoomRectangle.DragLost(pt, false);
				}
				else
				{
					_zoomRectangle.DragLost(pt, true);
				}
			}
		}
		/// <summary>
		/// Releasing the button finishes a drawing and ends any drag with the flag true.
		/// </summary>
		internal void EchogramViewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (_zoomActive == 2)
			{
				_zoomActive.Set(3);
				_zoomRectangle.CreateFinished();
			}
			if (_zoomRectangle.IsDragged())
			{
				var pt = e.GetPosition((IInputElement)sender);
				_zoomRectangle.DragLost(pt, true);
			}
 
		}
		/// <summary>
		/// Only state 1 starts a drawing, anchored at the press point with a 1 pixel rectangle.
		/// </summary>
		internal void EchogramViewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (_zoomActive == 1)
			{
				_zoomActive.Set(2);

				Point pt = e.GetPosition((IInputElement)sender);
				_zoomRectangle.SetPosition(pt.X, pt.Y, pt.X + 1, pt.Y + 1);
			}

		}

		/// <summary>
		/// Sends 2 where resizes send 1, then resets to 0 so the next set is again a change.
		/// </summary>
		private void ZoomRectangle_StartDrag(object sender, EventArgs e)
		{
			_zoomChanged.Set(2);
			_zoomChanged.Set(0);
		}

		/// <summary>
		/// While drawing, the rectangle's corner follows the pointer; while dragging, each move is
		/// passed on with the flag false.
		/// </summary>
		internal void EchogramViewMouseMove(object sender, MouseEventArgs e)
		{
			if (_zoomActive == 2)
			{
				Point pt = e.GetPosition((IInputElement)sender);
				_zoomRectangle.SetPosition(-20, -20, pt.X, pt.Y);
			}

			if (_zoomRectangle.IsDragged())
			{
				Point pt = e.GetPosition((IInputElement)sender);
				_zoomRectangle.DragLost(pt, false);
			}
		}

		/// <summary>
		/// In sidescan mode the horizontal axis is mirrored: left is measured from Parent's right
		/// edge, and right lies one rectangle width further left, so left is the larger x. With
		/// Parent width 800, Canvas.Right 100 and rectangle width 200, left is 700 and right is
		/// 500.
		/// </summary>
		internal void SidescanZoomChanged(ZoomRectangle zoom)
		{
			double top = Canvas.GetTop(zoom);
			double left = Parent.ActualWidth - Canvas.GetRight(zoom);
			double right = left - zoom.ActualWidth;
			double bottom = top + zoom.ActualHeight;

			double endX = left;
			double startX = right;
			int ok = 0;
			bool changed = false;
			bool changedPingParam = false;
			if (Math.Abs(_lastZoomTopPixel - top) > 0.1 || Math.Abs(_lastZoomStopPixel - left) > 0.1 ||
				Math.Abs(_lastZoomStartPixel - right) > 0.1 || Math.Abs(_lastZoomBottomPixel - bottom) > 0.1)
			{

				// On the right side the depth start is read at left and the range end at right;
				// the other side swaps them, and the range is always the second depth minus the
				// start.
				if (EchogramDataModel.SideScanSide == Lornevia.CommonAndInterfaces.Interop.EKDefinitions.enumSideScanSide.enumSideScanSideRight)
				{
					var deltaEnd = Math.Abs(_lastZoomStopPixel - left);
					if (deltaEnd > 0.1 || Math.Abs(_lastZoomBottomPixel - bottom) > 0.1)
					{
						_zoomRangeStart.Set(EchogramDataModel.Pixel2Depth(left, bottom, 0u, out ok));
						_lastZoomStopPixel = left;
						_lastZoomBottomPixel = bottom;
						changed = true;
					}

					if (Math.Abs(_lastZoomStartPixel - right) > 0.1 || deltaEnd > 0.1)
					{
						_zoomRange.Set(EchogramDataModel.Pixel2Depth(right, bottom, 0u, out ok) - _zoomRangeStart);
						_lastZoomStartPixel = right;
						_lastZoomBottomPixel = bottom;
						changed = true;
					}
				}
				else
				{
					var deltaStart = Math.Abs(_lastZoomStartPixel - right);

					if (deltaStart > 0.1 || Math.Abs(_lastZoomBottomPixel - bottom) > 0.1)
					{
						_zoomRangeStart.Set(EchogramDataModel.Pixel2Depth(right, bottom, 0u, out ok));
						_lastZoomStartPixel = right;
						_lastZoomBottomPixel = bottom;
						changed = true;
					}

					if (deltaStart > 0.1 || Math.Abs(_lastZoomStopPixel - left) > 0.1)
					{
						_zoomRange.Set(EchogramDataModel.Pixel2Depth(left, bottom, 0u, out ok) - _zoomRangeStart);
						_lastZoomStopPixel = left;
						_lastZoomBottomPixel = bottom;
						changed = true;
					}
				}
				_lastZoomTopPixel = top;
				_lastZoomLeftPixel = startX;
				_lastZoomRightPixel = endX;
			}

			// Unlike the normal path, the ping parameters here are recomputed on every call and
			// changed is forced true, so every call ends by setting _zoomChanged.
			var maxPing = (int)EchogramDataModel.Pixel2Ping(right, bottom, 0u, out ok);
			// A nonzero ok marks the conversion as out of range; the start ping then keeps its
			// value except in the pinned case below, and the correction block runs.
			if (ok != 0)
			{
				changedPingParam = true;
			}

			if (ok == 2 && _zoomPinned == 1 && EchogramDataModel.CurrentPingNumber > 2)
			{
				// With StartPing 400 and current ping 1000 the first term is -600; the second is
				// the present span, stop minus start.
				_zoomStartPing.Set(Math.Min((int)(EchogramDataModel.StartPing - EchogramDataModel.CurrentPingNumber), _zoomStopPing - _zoomStartPing));
			}

			if (!changedPingParam)
			{
				if (_zoomPinned == 1)
				{
					_zoomStartPing.Set(maxPing - (int)EchogramDataModel.CurrentPingNumber);
				}
				else
				{
					_zoomStartPing.Set(maxPing);
				}
			}
			_lastZoomStartPixel = right;
			changed = true;
			maxPing = (int)EchogramDataModel.Pixel2Ping(left, top, 0u, out ok);
			if (ok != 0)
			{
				changedPingParam = true;
			}
			else
			{
				if (_zoomPinned == 1)
				{
					_zoomStopPing.Set(maxPing - (int)EchogramDataModel.CurrentPingNumber);
				}
				else
				{
					_zoomStopPing.Set(maxPing);
				
				}
			}
			_lastZoomStopPixel = left;
			changed = true;

			// special situations for keyboard ping start and stop updates
			if (changedPingParam || right < 0 || left > Parent.ActualWidth)
			{
				if (_zoomStartPing == 0)
				{
					_zoomStartPing.Set(1);
				}

				//stop ping calculation works differently if zoom is "pinned"
				if (_zoomPinned == 1)
				{
					// Pinned stop ping is start plus 100 capped at 0. Start -150 gives -50, while
					// start -3 gives 0, and since 0 <= -3 + 5 the start then moves to -13.
					_zoomStopPing.Set(Math.Min(100 + _zoomStartPing, 0));
					if (_zoomStopPing <= _zoomStartPing + 5)
					{
						_zoomStartPing.Set((int)_zoomStartPing - 10);
					}
				}
				else
				{
					_zoomStopPing.Set(100 + _zoomStartPing);
				}

				var offset = 0;
				if (_zoomPinned == 1)
				{
					// Adding current ping + 1 turns pinned relative values back into absolute
					// pings for Ping2Pixel.
					offset = (int)EchogramDataModel.CurrentPingNumber + 1;
				}
				var maxPixel = EchogramDataModel.Ping2Pixel(offset + _zoomStartPing, 0u, out ok);
				// An unusable start ping with data present is replaced, by start minus stop when
				// pinned or by the first stored ping otherwise, and its pixel is fixed at 100.
				// With no data the pixel is also fixed at 100.
				if (ok == 2 && EchogramDataModel.DataContainer.DataCount > 0)
				{
					if (_zoomPinned == 1)
					{
						_zoomStartPing.Set(_zoomStartPing - _zoomStopPing);
					}
					else
					{
						_zoomStartPing.Set((int)EchogramDataModel.DataContainer.FirstData);
					}

					maxPixel = 100;
				}
				else if (EchogramDataModel.DataContainer.DataCount == 0)
				{
					maxPixel = 100;
				}
				var minPixel = EchogramDataModel.Ping2Pixel(offset + _zoomStopPing, 0u, out ok);

				if (ok == 1)
				{
					//overflow lower limit
					minPixel = Math.Min(Math.Max(minPixel, maxPixel - 100), 0);
				}
				else if (ok == 2)
				{
					minPixel = 0;
					_zoomStopPing.Set(100 + _zoomStartPing);
				}

				// Pings map to vertical pixels here, so the ping results set top and bottom while
				// the horizontal edges come from the last depth conversion.
				_zoomRectangle.SetPosition(_lastZoomLeftPixel, minPixel, _lastZoomRightPixel, maxPixel);
			}

			if (changed)
			{
				_zoomChanged.Set(1);
				_zoomChanged.Set(0);
			}

		}

		internal void zoomRectangle_OnZoomResized(ZoomRectangle zoom)
		{
			int ok;

			bool zoomChanged = false;
			bool changedRangeParam = false;
			bool changedPingParam = false;
			double zoomTopPixel = Canvas.GetTop(zoom);
			double zoomLeftPixel = Canvas.GetRight(zoom);
			// Canvas.Right is read into zoomLeftPixel but is a distance from the right edge. The
			// right x is Parent width minus that distance floored at 0, and the start x is one
			// rectangle width to its left. With width 800, Canvas.Right 50 and rectangle width
			// 200, right is 750 and start is 550.
			double zoomRightPixel = Parent.ActualWidth - Math.Max(0, zoomLeftPixel);
			double zoomStartPixel = zoomRightPixel - zoom.ActualWidth;
			// Sidescan takes its own path before any cached edge is updated here.
			if (EchogramDataModel.SideScan)
			{
				SidescanZoomChanged(zoom);
				return;
			}
			// The depth start comes from the top edge; when it changes, the range below is
			// recomputed too, since the range is stored as a difference from the start.
			if (Math.Abs(_lastZoomTopPixel - zoomTopPixel) > 0.1 || Math.Abs(_lastZoomStopPixel - zoomRightPixel) > 0.1)
			{
				_zoomRangeStart.Set(EchogramDataModel.Pixel2Depth(zoomRightPixel, zoomTopPixel, 0u, out ok));
				_lastZoomTopPixel = zoomTopPixel;
				changedRangeParam = true;
				zoomChanged = true;
			}

			var zoomBottomPixel = zoomTopPixel + zoom.ActualHeight;
			if (Math.Abs(_lastZoomBottomPixel - zoomBottomPixel) > 0.1 | changedRangeParam)
			{
				_zoomRange.Set(EchogramDataModel.Pixel2Depth(zoomStartPixel, zoomBottomPixel, 0u, out ok) - _zoomRangeStart);
				_lastZoomBottomPixel = zoomBottomPixel;
				zoomChanged = true;
			}

			if (Math.Abs(_lastZoomStartPixel - zoomStartPixel) > 0.1 || Math.Abs(_lastZoomBottomPixel - zoomBottomPixel) > 0.1)
			{
				// The start ping is read at the start x and bottom edge, and the stop ping further
				// down at the right x and top edge.
				var maxPing = (int)EchogramDataModel.Pixel2Ping(zoomStartPixel, zoomBottomPixel, 0u, out ok);
				if (ok != 0)
				{
					changedPingParam = true;
				}

				if (ok == 2 && _zoomPinned == 1 && EchogramDataModel.CurrentPingNumber > 2)
				{
					_zoomStartPing.Set(Math.Min((int)EchogramDataModel.StartPing - (int)EchogramDataModel.CurrentPingNumber, _zoomStopPing - _zoomStartPing));
				}
				if (!changedPingParam)
				{
					if (_zoomPinned == 1)
					{
						_zoomStartPing.Set(maxPing - (int)EchogramDataModel.CurrentPingNumber);
					}
					else
					{
						_zoomStartPing.Set(maxPing);
					}
				}
				_lastZoomStartPixel = zoomStartPixel;
				zoomChanged = true;
			}
			// A negative Canvas.Right means the rectangle reaches past the right edge, and the
			// stop ping is then recomputed on every call.
			if (Math.Abs(_lastZoomStopPixel - zoomRightPixel) > 0.1 | changedRangeParam || zoomLeftPixel < 0)
			{
				var maxPing = (int)EchogramDataModel.Pixel2Ping(zoomRightPixel, zoomTopPixel, 0u, out ok);
				if (ok != 0)
				{
					changedPingParam = true;
				}
				else
				{
					if (_zoomPinned == 1)
					{
						if (zoomLeftPixel < 0)
						{
							_zoomStopPing.Set(maxPing - (int)EchogramDataModel.CurrentPingNumber + 2);
						}
						_zoomStopPing.Set(maxPing - (int)EchogramDataModel.CurrentPingNumber);
					}
					else
					{
						_zoomStopPing.Set(maxPing);
					}
				}
				_lastZoomStopPixel = zoomRightPixel;
				zoomChanged = true;
			}



			// special situations for keyboard ping start and stop updates
			if (changedPingParam)
			{
				if (_zoomStartPing == 0)
				{
					_zoomStartPing.Set(1);
				}

				//stop ping calculation works differently if zoom is "pinned"
				if (_zoomPinned == 1)
				{
					_zoomStopPing.Set(Math.Min(100 + _zoomStartPing, 0));
					if (_zoomStopPing <= _zoomStartPing + 5)
					{
						_zoomStartPing.Set((int)_zoomStartPing - 10);
					}
				}
				else
				{
					_zoomStopPing.Set(100 + _zoomStartPing);
				}

				int offset = 0;
				if (_zoomPinned == 1)
				{
					offset = (int)EchogramDataModel.CurrentPingNumber + 1;
				}

				// Pings map to horizontal pixels here; when the start ping is unusable, its pixel
				// is placed 100 pixels inside the right edge.
				double maxPixel = EchogramDataModel.Ping2Pixel(offset + _zoomStartPing, 0u, out ok);
				if (ok == 2 && EchogramDataModel.DataContainer.DataCount > 0)
				{
					if (_zoomPinned == 1)
					{
						_zoomStartPing.Set(_zoomStartPing - _zoomStopPing);
					}
					else
					{
						_zoomStartPing.Set((int)EchogramDataModel.DataContainer.FirstData);
					}

					maxPixel = Parent.ActualWidth - 100;
				}
				else if (EchogramDataModel.DataContainer.DataCount == 0)
				{
					maxPixel = Parent.ActualWidth - 100;
				}
				var minPixel = EchogramDataModel.Ping2Pixel(offset + _zoomStopPing, 0u, out ok);

				// A lower overflow puts the stop pixel at least 100 pixels right of the start,
				// capped at the view width. With width 800, start 700 and stop 750, max gives 800
				// and min keeps 800.
				if (ok == 1)
				{
					//overflow lower limit
					minPixel = Math.Min(Math.Max(minPixel, maxPixel + 100), Parent.ActualWidth);
				}
				else if (ok == 2)
				{
					minPixel = Parent.ActualWidth;
					_zoomStopPing.Set(100 + _zoomStartPing);
				}

				// The depth edges keep their last values, and only the ping edges move.
				_zoomRectangle.SetPosition(maxPixel, _lastZoomTopPixel, minPixel, _lastZoomBottomPixel);


			}
			if (zoomChanged)
			{
				_zoomChanged.Set(1);
				_zoomChanged.Set(0);
			}
		}

		/// <summary>
		/// If zoom is active, move it to the correct place on the screen
		/// </summary>
		internal void RedrawZoom()
		{

			// Only states above 2, after drawing has finished, are placed on screen.
			if ((int)_zoomActive > 2)
			{
				if (_zoomRectangle.SideScan)
				{
					// all this zoom stuff is not currently relevant for sidescan. 
					// the  width of the zoom depends only on the angles (rangestart and range)
					return;
				}

				// setup zoom starting depth
				if (_zoomRangeStart < EchogramDataModel.RangeStart || _zoomRangeStart > EchogramDataModel.RangeStart + EchogramDataModel.Range)
				{
					// A depth start outside the echogram's shown range is moved 10 percent into
					// it, and an oversized range is cut to 80 percent: RangeStart 0 and Range 100
					// give 10 and 80.
					_zoomRangeStart.Set(EchogramDataModel.RangeStart + 0.1 * EchogramDataModel.Range);
				}
				// setup zoom range (in m)
				if (_zoomRange > EchogramDataModel.Range)
				{
					_zoomRange.Set(0.8 * EchogramDataModel.Range);
				}

				if (!EchogramDataModel.UpwardLooking)
				{
					// normal case

					// check too small size
					if (_zoomRange <= 0.02 * EchogramDataModel.Range)
					{
						// Downward ranges are raised to at least 2 percent of Range and never
						// below 0.05, so Range 100 gives 2.
						_zoomRange.Set(Math.Max(0.02 * EchogramDataModel.Range, 0.05));
						// make sure start is greater than zero
						if (_zoomRangeStart == 0)
							_zoomRangeStart.Set(_zoomRange);
					}

				}
				else
				{
					// case of upward looking

					// check too small size
					if (_zoomRange >= -0.02 * EchogramDataModel.Range)
					{
						// Upward looking ranges are negative. One no larger in size than 2 percent
						// of Range becomes -4 percent, at least 0.05 in size: Range 100 gives -4,
						// and a start below 8 is then raised to 8.
						_zoomRange.Set(-Math.Max(0.04 * EchogramDataModel.Range, 0.05));
						//make sure off range is not greater than zero
						if (_zoomRangeStart + 2 * _zoomRange < 0)
							_zoomRangeStart.Set(-2 * _zoomRange);
					}

				}

				//change the size of the zoom 
				_zoomRectangle.ParentResized(_zoomRangeStart, _zoomRange);
			}
		}

		internal object CalculateZoomBiomass()
		{
			// Returns null when no data model is set.
			return EchogramDataModel?.CalculateZoomBiomass(_zoomActive, _zoomPinned, _zoomStartPing, _zoomStopPing, _zoomRangeStart, _zoomRange);
		}

		public void Release()
		{
			// Every handler is detached before the references are cleared, so a later event cannot
			// reach the nulled fields.
			_zoomRectangle.StartDrag -= ZoomRectangle_StartDrag;
			_zoomRectangle.OnZoomResized -= zoomRectangle_OnZoomResized;
			_zoomActive.ValueChanged -= zoomActive_ValueChanged;
			_zoomPinned.ValueChanged -= zoomPinned_ValueChanged;
			_zoomRectangle = null;
			EchogramDataModel = null;
			Parent = null;
		}
	}
}
