/*
 * Renders the most recent echogram history into a fixed image 1000 columns wide, one column per
 * ping, and returns it as a BitmapFrame with TIFF metadata and overlays. NextImage sizes an 8-bit
 * indexed pixel buffer to the model's pixel height, with a floor of 400 rows. It reads the
 * previous bitmap contents back into the buffer, lets the owning model draw each ping into it, and
 * writes the buffer to HistoryBitmap. AddAnnotation then composites that bitmap with range text,
 * scale lines, trawl lines, a biomass line and annotation markers into a new RenderTargetBitmap.
 * Data and settings come from the owning EchogramDataModel and its parent view, and
 * _firstHistoryPing carries the left-edge ping number from one NextImage call to the next.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.EchoSounderViews.WpfEchogram.Helpers;
using Lornevia.FormsAndControls.CommonWpfControls;

namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram
{
    public class HistoryProvider : IHistoryProvider
    {
        #region Private Members

        /// <summary>
        /// Number of columns in the history image, one per ping, so the image spans at most the
        /// last 1000 pings; because each pixel is one byte, it is also the row stride of the
        /// buffer.
        /// </summary>
        const int HistoryWidth = 1000;
        /// <summary>
        /// Row-major Indexed8 buffer of HistoryWidth * height bytes; the pixel at column x and row
        /// y is at index x + HistoryWidth * y.
        /// </summary>
        byte[] _historyPixelData;
        EchogramDataModel _parent;
        /// <summary>
        /// Depth axis marks reused by DrawScaleLines; RecalculateMarks refills them from the
        /// current range on each draw.
        /// </summary>
        AxisMarks _axisMarks;

        // Accessor caches
        EchogramView Grand { get { return _parent.Parent; } }

        // History state: Re-used and invalidated as needed ...
        long _firstHistoryPing = 1;

        #endregion

        #region Construction and disposal

        /// <summary>
        /// The model must stay set, because every draw reads its data container and display
        /// settings through it.
        /// </summary>
        public HistoryProvider(EchogramDataModel parent)
        {
            _parent = parent;
            _axisMarks = new AxisMarks(EngineeringUnitHelper.Depth, true);
        }

        /// <summary>
        /// Drops the model and the buffer; NextImage and AddAnnotation dereference _parent, so
        /// calls after this cannot produce an image.
        /// </summary>
        internal void Release()
        {
            _parent = null;
            _historyPixelData = null;
        }
        #endregion

        public AxisMarks AxisMarks
        {
            get { return _axisMarks; }
        }

        /// <summary>
        /// Kept across calls; NextImage replaces it only when it is null or its pixel height no
        /// longer matches the wanted height.
        /// </summary>
        internal WriteableBitmap HistoryBitmap { get; set; }

        /// <summary>
        /// Re-generates and returns the current history image
        /// </summary>
        /// <returns> The image, or null if none available </returns>
        public BitmapFrame NextImage()
        {
            try
            {
                // No pings yet, so there is nothing to draw and no frame is returned.
                if (_parent.DataContainer.DataCount == 0)
                {
                    return null;
                }
                // We expect a new page (because the new page needs redrawing, and old data has been copied up) and we need to prepare it ...
                int dummyPingOffset = 0;
                // With fewer pings than columns, the data is right-aligned and the columns to its
                // left stay blank. Example: 300 pings gives dummyPingOffset = 700, so pings fill
                // the columns from 700 onward.
                if (_parent.DataContainer.DataCount < HistoryWidth)
                {
                    dummyPingOffset = HistoryWidth - _parent.DataContainer.DataCount;
                }
                // Ping shown in the leftmost data column. Example: CurrentPingNumber 300 with
                // offset 700 gives 300 - 1000 + 700 + 1 = 1; with 5000 stored pings and current
                // ping 5000 the offset is 0 and it is 4001.
                long firstPingInBitmapIndex = (int)(_parent.CurrentPingNumber - HistoryWidth + dummyPingOffset + 1);
                var pingData = _parent.DataContainer.GetPingData(firstPingInBitmapIndex);
                // If that ping is missing, the next one supplies the start time and distance for
                // the metadata; if both are missing, those fields are left out.
                if (pingData == null)
                {
                    pingData = _parent.DataContainer.GetPingData(firstPingInBitmapIndex + 1);
                }

                // Populate and insert metadata
                var encoder = new BitmapMetadata("tiff");
                // Subject names the channel and component. Comment holds the start date and time
                // through the latest ping's time, with PingTime read as a Windows file time. The
                // camera fields carry the distance and the ping range.
                encoder.Subject = Grand.ChannelWindow.ChannelId + " " + Grand.ComponentName;
                if (pingData != null)
                {
                    if (_parent.UseUtc)
                    {
                        encoder.Comment =
                                    DateTime.FromFileTimeUtc((long)pingData.PingTime).ToShortDateString() +
                                    " " + DateTime.FromFileTimeUtc((long)pingData.PingTime).ToLongTimeString() +
                                    " to " +
                                    DateTime.FromFileTimeUtc((long)_parent.DataContainer.GetCurrentPingData().PingTime).ToLongTimeString() +
                                    " (UTC),";
                    }
                    else
                    {
                        encoder.Comment =
                                    DateTime.FromFileTime((long)pingData.PingTime).ToShortDateString() +
                                    " " + DateTime.FromFileTime((long)pingData.PingTime).ToLongTimeString() +
                                      " to " +
                                        DateTime.FromFileTime((long)_parent.DataContainer.GetCurrentPingData().PingTime).ToLongTimeString();
                    }
                    encoder.CameraManufacturer = "Distance " + _parent.HorizontalAxis.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    + " " + pingData.LogDistance.ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
                }
                // The upper bound is CurrentPingNumber - 1, which matches the exclusive end of the
                // drawing loop below.
                encoder.CameraModel = "Ping " + firstPingInBitmapIndex.ToString(System.Globalization.CultureInfo.InvariantCulture)
                + " to " + (_parent.CurrentPingNumber - 1).ToString(System.Globalization.CultureInfo.InvariantCulture);

                RenderTargetBitmap annotatedImage;
                try
                {
                    // Clamped to a minimum of 400 rows; for example, a model height of 250 gives a
                    // 400-row image.
                    int height = _parent.PixelHeight;
                    if (height < 400)
                    {
                        height = 400;
                    }

                    // The buffer is reallocated whenever the bitmap is about to be recreated, so
                    // its length stays HistoryWidth * height.
                    if (_historyPixelData == null || HistoryBitmap == null || height != HistoryBitmap.PixelHeight)
                    {
                        _historyPixelData = new byte[HistoryWidth * height];
                    }
                    // Value passed to DrawPing along with the threshold and colour span. The
                    // product of EKConst.EKINT_6_DB and ColorScaleMin is truncated to an integer,
                    // negated, then integer-divided by 6.
                    int db2Normal = -(int)(EKConst.EKINT_6_DB * (double)_parent.ColorScaleMin) / 6;

                    if (HistoryBitmap == null || height != HistoryBitmap.PixelHeight)
                    {
                        // A new bitmap starts from the freshly zeroed buffer with the model
                        // palette at 96 dpi. At 96 dpi its Width and Height in device-independent
                        // units equal its pixel size, and AddAnnotation mixes the two.
                        var temp = BitmapSource.Create(HistoryWidth, height, 96, 96, PixelFormats.Indexed8, _parent.Palette, _historyPixelData, HistoryWidth);
                        HistoryBitmap = new WriteableBitmap(temp);
                    }
                    else
                    {
                        // Otherwise the previous image is read back into the buffer, so any column
                        // whose ping is not found below keeps its old content.
                        HistoryBitmap.CopyPixels(new Int32Rect(0, 0, HistoryWidth, height), _historyPixelData, HistoryWidth, 0);
                    }
                    // The blank columns left of the data are set to palette index 0 in every row.
                    if (dummyPingOffset > 0)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            for (int i = 0; i < dummyPingOffset; i++)
                            {
                                _historyPixelData[i + HistoryWidth * j] = 0;
                            }
                        }
                    }

                    // direction is the buffer step from one row to the next, and index is the byte
                    // of the current column in the starting row. For upward-looking data, the walk
                    // starts on the bottom row and steps up by one stride per row.
                    var direction = HistoryWidth;
                    var index = dummyPingOffset;
                    if (_parent.UpwardLooking)
                    {
                        index += HistoryWidth * (height - 1);
                        direction = -HistoryWidth;
                    }
                    // Walks from the first shown ping up to, but not including, CurrentPingNumber,
                    // one column each. index advances even when a ping is missing, so each column
                    // stays aligned with its ping number.
                    for (var ping = (int)(_parent.CurrentPingNumber - HistoryWidth + dummyPingOffset + 1); ping < (int)_parent.CurrentPingNumber; ping++)
                    {
                        PingInfo pal = _parent.DataContainer.GetPingData(ping);
                        if (pal != null)
                        {
                            _parent.DrawPing(_historyPixelData, pal, direction, index, height, db2Normal, _parent.ThresholdIndex, (int)_parent.ColorScaleSpan);
                        }
                        index++;
                    }
                    // Pushes the whole buffer to the bitmap in one write, with a stride of
                    // HistoryWidth bytes.
                    HistoryBitmap.WritePixels(new Int32Rect(0, 0, HistoryWidth, height), _historyPixelData, HistoryWidth, 0);
                }
                catch (Exception ex)
                {
                    // A drawing failure is only logged; the overlays are still composed on
                    // whatever HistoryBitmap holds.
                    MsgLog.LogDebugMessage("EchogramView:Exception in RedrawHistogram " + ex.Message);
                }
                // AddAnnotation runs before _firstHistoryPing is updated, so it places its
                // overlays using the value set by the previous call.
                annotatedImage = AddAnnotation(HistoryBitmap);
                // Stores the next left-edge ping number, taken from CurrentPingNumber2, for the
                // following call.
                _firstHistoryPing = _parent.CurrentPingNumber2 + 1;
                if (_parent != null) _parent.HistoryPixel = 0; // Assuming for now that History keeps up by itself

                // Wraps the composite together with the TIFF metadata built above, with no
                // thumbnail and no colour contexts.
                return BitmapFrame.Create(annotatedImage, null, encoder, null);
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Exception in NextImage. " + ex.Message);

                // On failure the same state reset is applied and null is returned.
                _firstHistoryPing = _parent.CurrentPingNumber2 + 1;
                if (_parent != null) _parent.HistoryPixel = 0;
            }
            return null;
        }

        /// <summary>
        /// Builds a Pbgra32 copy of the history bitmap with overlays. Text blocks and polylines go
        /// into a Grid and lines go into a DrawingVisual; the grid is rendered into the composite
        /// first, so the lines end up on top.
        /// </summary>
        private RenderTargetBitmap AddAnnotation(WriteableBitmap historyBitmap)
        {
            var composite = new RenderTargetBitmap(historyBitmap.PixelWidth, historyBitmap.PixelHeight, historyBitmap.DpiX, historyBitmap.DpiY, PixelFormats.Pbgra32);


            var grid = new Grid();
            var image = new System.Windows.Controls.Image() { Source = historyBitmap };

            // Header
            grid.Children.Add(image);
            var header = new TextBlock();
            header.Text = Grand.ChannelLabel; // hack in the ochannel_label of the main window
            header.FontSize = 16;
            // Brushes come from application resources; if a key is missing, the as-cast yields
            // null and that element gets no brush.
            header.Foreground = Application.Current.Resources["SolidContrastBrush"] as Brush;
            header.Background = Application.Current.Resources["SemitransBackground"] as Brush;
            header.VerticalAlignment = VerticalAlignment.Top;
            header.HorizontalAlignment = HorizontalAlignment.Right;
            header.Margin = new Thickness(10, 20, 10, 20);
            grid.Children.Add(header);

            // Near range
            var nearRangeText = new TextBlock();
            // Near-range label at the top right and far-range label, RangeStart + Range, at the
            // bottom right, both formatted with the view's depth unit.
            nearRangeText.Text = Grand.DepthUnit.DisplayValueWithUnit(_parent.RangeStart);
            nearRangeText.FontSize = 14;
            nearRangeText.Foreground = Application.Current.Resources["SolidContrastBrush"] as Brush;
            nearRangeText.Background = Application.Current.Resources["SemitransBackground"] as Brush;
            nearRangeText.VerticalAlignment = VerticalAlignment.Top;
            nearRangeText.HorizontalAlignment = HorizontalAlignment.Right;
            nearRangeText.Margin = new Thickness(5, 2, 0, 0);
            grid.Children.Add(nearRangeText);

            // Far range
            var farRangeText = new TextBlock();
            farRangeText.Text = Grand.DepthUnit.DisplayValueWithUnit(_parent.RangeStart + _parent.Range);
            farRangeText.FontSize = 14;
            farRangeText.Foreground = Application.Current.Resources["SolidContrastBrush"] as Brush;
            farRangeText.Background = Application.Current.Resources["SemitransBackground"] as Brush;
            farRangeText.VerticalAlignment = VerticalAlignment.Bottom;
            farRangeText.HorizontalAlignment = HorizontalAlignment.Right;
            farRangeText.Margin = new Thickness(5, 2, 0, 2);
            grid.Children.Add(farRangeText);

            // Scale lines
            DrawingVisual dv = new DrawingVisual();
            DrawingContext drawingContext = dv.RenderOpen();
            Pen axisPen = new Pen();
            axisPen.Brush = Application.Current.Resources["SolidContrastBrush"] as Brush;
            axisPen.Thickness = 1;
            axisPen.DashStyle = new DashStyle(new double[] { 1, 3 }, 0);
            // Scale lines are added only when the view's range scale is visible.
            if (Grand.ShowRangeScale == Visibility.Visible)
            {
                DrawScaleLines(drawingContext, historyBitmap);
            }

            // Trawl boundaries
            if (Grand.TrawlInfo != null && _parent.ShowTrawl)
            {
                List<TrawlLineSegment> trawlLines; // Read access to these lists requires a lock - using the ref we don't have to do another lookup ...
                // Fetches the segments for pings from the left-edge ping up to the current one.
                Grand.TrawlInfo.GetTrawlSegments(_firstHistoryPing, _parent.CurrentPingNumber, out trawlLines);
                if (trawlLines.Count > 0)
                {
                    int yPixel;
                    foreach (var seg in trawlLines)
                    {
                        var trawlPen = new Pen();
                        // The brush key is built from the segment colour as two digits; for
                        // example, colour 3 gives TrendColor03.
                        trawlPen.Brush = Application.Current.Resources["TrendColor" + seg.Color.ToString("D02", System.Globalization.CultureInfo.InvariantCulture)] as Brush;
                        trawlPen.Thickness = 1;
                        // A single-point line is drawn across the image from x = 50 to width - 5,
                        // and only when it lies more than 10 units from both the top and bottom
                        // edges.
                        if (seg.UpperLine.Count == 1) // Horizonal line ...
                        {
                            // The return value of Depth2Pixel is used as y; its out pixel value is
                            // not used.
                            var yVal = _parent.Depth2Pixel(seg.UpperLine.Values[0], 0, 0, historyBitmap.PixelHeight, out yPixel);
                            if (yVal > 10 && historyBitmap.Height - yVal > 10)
                            {
                                drawingContext.DrawLine(trawlPen, new System.Windows.Point(50, yVal), new System.Windows.Point(historyBitmap.Width - 5, yVal));
                            }
                            if (seg.DisplayOpening && seg.LowerLine.Count > 0) // Upper and lower?
                            {
                                // LowerLine.Values[0] is read only when LowerLine has points, as
                                // in the multi-point branch.
                                yVal = _parent.Depth2Pixel(seg.LowerLine.Values[0], 0, 0, historyBitmap.PixelHeight, out yPixel);
                                if (yVal > 10 && historyBitmap.Height - yVal > 10)
                                {
                                    drawingContext.DrawLine(trawlPen, new System.Windows.Point(50, yVal), new System.Windows.Point(historyBitmap.Width - 5, yVal));
                                }
                            }
                        }
                        else
                        {
                            // Multi-point lines are drawn segment by segment, with x equal to the
                            // ping key minus the left-edge ping; for example, key 1500 with
                            // _firstHistoryPing 1001 lands at x = 499.
                            var yValue = _parent.Depth2Pixel(seg.UpperLine.Values[0], 0, 0, historyBitmap.PixelHeight, out yPixel);
                            for (int i = 1; i < seg.UpperLine.Count; i++)
                            {
                                var y2Value = _parent.Depth2Pixel(seg.UpperLine.Values[i], 0, 0, historyBitmap.PixelHeight, out yPixel);
                                drawingContext.DrawLine(trawlPen, new System.Windows.Point(seg.UpperLine.Keys[i - 1] - _firstHistoryPing, yValue), new System.Windows.Point(seg.UpperLine.Keys[i] - _firstHistoryPing, y2Value));
                                yValue = y2Value;
                            }
                            if (seg.DisplayOpening && seg.LowerLine.Count > 0) // Upper and lower?
                            {
                                yValue = _parent.Depth2Pixel(seg.LowerLine.Values[0], 0, 0, historyBitmap.PixelHeight, out yPixel);
                                for (int i = 1; i < seg.LowerLine.Count; i++)
                                {
                                    var y2Value = _parent.Depth2Pixel(seg.LowerLine.Values[i], 0, 0, historyBitmap.PixelHeight, out yPixel);
                                    drawingContext.DrawLine(trawlPen, new System.Windows.Point(seg.LowerLine.Keys[i - 1] - _firstHistoryPing, yValue), new System.Windows.Point(seg.LowerLine.Keys[i] - _firstHistoryPing, y2Value));
                                    yValue = y2Value;
                                }
                            }
                        }
                    }
                }
            }

            // Biomass
            if (_parent.ShowBiomass)
            {

                // A wide semi-transparent line lies under the styled colour line, and DrawBioLine
                // fills both starting from the left-edge ping.
                var blackBgLine = new Polyline
                {
                    StrokeThickness = 5,
                    Stroke = Application.Current.Resources["SemitransBackground"] as Brush
                };
                Polyline colorLine = new Polyline();
                colorLine.Style = (Application.Current.Resources["BiomassLineView"] as Style);

                try
                {
                    _parent.DrawBioLine(_firstHistoryPing, blackBgLine, colorLine);
                }
                catch (Exception ex)
                {
                    // The failure is only logged, and both lines are still added with whatever
                    // points they hold.
                    MsgLog.LogDebugMessage("Exception in lock drawing biomass in history. " + ex.Message);
                }

                // Added in this order so the colour line is drawn over its background line.
                grid.Children.Add(blackBgLine);
                grid.Children.Add(colorLine);
            }

            // Annotation
            var rt = new RotateTransform(-90);
            Pen pen = new Pen();
            pen.Brush = Application.Current.Resources["SolidContrastBrush"] as Brush;
            pen.Thickness = 1;
            foreach (KeyValuePair<ulong, AnnotationInfo> annotation in Grand.AnnotationList)
            {
                // Only annotations strictly between the left-edge ping and the current ping are
                // drawn, as a full-height vertical line at x = PingNum - _firstHistoryPing; for
                // example, ping 1200 with edge 1001 gives x = 199.
                if (annotation.Value.PingNum > _firstHistoryPing && annotation.Value.PingNum < _parent.CurrentPingNumber)
                {
                    var xVal = annotation.Value.PingNum - _firstHistoryPing;
                    drawingContext.DrawLine(pen, new System.Windows.Point(xVal, 0), new System.Windows.Point(xVal, historyBitmap.Height - 1));
                    var text = new TextBlock();
                    text.Text = annotation.Value.annotationText;
                    text.FontSize = 14;
                    text.Foreground = Application.Current.Resources["SolidContrastBrush"] as Brush;
                    text.Background = Application.Current.Resources["SemitransBackground"] as Brush;
                    text.VerticalAlignment = VerticalAlignment.Top;
                    text.HorizontalAlignment = HorizontalAlignment.Left;
                    // Measured and arranged here so that ActualWidth is known before the
                    // transforms are built.
                    text.Measure(new Size(historyBitmap.Width, historyBitmap.Height));
                    text.Arrange(new Rect(0, 0, historyBitmap.Width, historyBitmap.Height));
                    var group = new TransformGroup();
                    TranslateTransform trans1 = new TranslateTransform(0, 5 + text.ActualWidth);
                    group.Children.Add(trans1);
                    // The -90 degree rotation makes the text read upward along the marker line,
                    // and the margin starts it 20 units left of the line; for example, x = 199
                    // gives a left margin of 179.
                    group.Children.Add(rt);
                    text.LayoutTransform = group;
                    text.Margin = new Thickness(xVal - 20, 0, 0, 0);
                    grid.Children.Add(text);
                }
            }

            // The drawing context must be closed before the visual is rendered.
            drawingContext.Close();
            // The grid has no parent in a visual tree, so it is measured and arranged to the
            // bitmap size here to get a layout before it is rendered.
            grid.Measure(new Size(historyBitmap.Width, historyBitmap.Height));
            grid.Arrange(new Rect(0, 0, historyBitmap.Width, historyBitmap.Height));
            composite.Render(grid);
            composite.Render(dv);
            return composite;
        }
        /// <summary>
        /// Draws depth scale marks onto the overlay. It maps the view's axis alignment to tick
        /// alignment, label alignment and whether the axis is inclined, recalculates the marks for
        /// the current range, then draws each label and its dashed line.
        /// </summary>
        private void DrawScaleLines(DrawingContext drawingContext, WriteableBitmap historyBitmap)
        {
            Brush brush = Application.Current.Resources["SolidContrastBrush"] as Brush;
            DashStyle dashStyle = new DashStyle(new double[] { 2, 4 }, 0);
            Pen pen = new Pen(brush, 1)
            {
                DashStyle = dashStyle
            };
            Brush txtBrush = Application.Current.Resources["ViewVesselScaleTextBrush"] as Brush;
            int txtHeight = 14;
            double previousXPos = 0;
            double previousXTextPos = 0;

            Alignment? tickAlignment = default(Alignment?);
            Alignment? labelAlignment = default(Alignment?);
            bool isInclined = true;
            // Left, Right and Center clear isInclined; Bottom, Top, Both and any other value leave
            // it true.
            switch (Grand.EchogramAxisAlignment)
            {
                case AxisAlignment.Left:
                    tickAlignment = Alignment.Left; isInclined = false;
                    break;
                case AxisAlignment.Right:
                    tickAlignment = Alignment.Right; isInclined = false;
                    break;

                case AxisAlignment.Bottom:
                    tickAlignment = Alignment.Bottom;
                    break;
                case AxisAlignment.Top:
                    tickAlignment = Alignment.Top;
                    break;
                case AxisAlignment.Center:
                    tickAlignment = Alignment.Left;
                    labelAlignment = Alignment.Right;
                    isInclined = false;
                    break;
                case AxisAlignment.Both:
                    tickAlignment = Alignment.Bottom;
                    labelAlignment = Alignment.Top;
                    break;
            }

            AxisOrientation tickOrientation = Grand.Orientation;
            // In the inclined case, side-scan echograms are forced to left ticks, right labels and
            // horizontal orientation.
            if (_parent.EchogramType == EKText.SideScanString && isInclined)
            {     // This option is hardcoded in old controls
                tickAlignment = Alignment.Left;
                labelAlignment = Alignment.Right;
                isInclined = false;
                tickOrientation = AxisOrientation.Horizontal;
            }

            // historyLength is the image width when the axis is not inclined, and the image height
            // otherwise.
            var vertical = !isInclined;
            var historyLength = vertical ? historyBitmap.PixelWidth : historyBitmap.PixelHeight;

            double start = 0;
            double length = 0;

            // estimate new delta pixels per meter
            var factor = AxisHelper.MakeFactorInternalToPix(HistoryBitmap.PixelHeight, HistoryBitmap.PixelWidth, Math.Abs(Grand.RangeLower - Grand.RangeUpper), isInclined);
            _axisMarks.EngineeringUnit = Grand.DepthUnit;
            AxisHelper.RecalculateMarks(_axisMarks, factor, isInclined, Grand.NOfMarks, Grand.RangeUpper, Grand.RangeLower,
                Grand.MinPixelSpacingBetweenAxisLabels, Grand.MaxPixelSpacingBetweenAxisLabels, txtHeight, txtBrush);
            // Each mark's visibility is decided against the view's blanking widths before it is
            // drawn.
            foreach (var mark in _axisMarks.Marks)
            {
                AxisHelper.DecideAxisMarkVisibility(historyBitmap.PixelHeight, historyBitmap.PixelWidth, mark, isInclined, Grand.FirstBlankingWidthAxis, Grand.SecondBlankingWidthAxis);
                start = 0; length = vertical ? historyBitmap.PixelWidth : historyBitmap.PixelHeight;

                double? previousPosInd = null;
                // For inclined axes, the previous label position is passed to DrawLables offset by
                // one pixel, with zero meaning no label has been drawn yet; previousXPos and
                // previousXTextPos are updated by reference from mark to mark.
                if (!vertical && tickOrientation == AxisOrientation.Horizontal && previousXPos != 0) previousPosInd = previousXPos + 1;
                else if (!vertical && tickOrientation == AxisOrientation.Vertical && previousXTextPos != 0) previousPosInd = previousXTextPos - 1;
                // DrawLables returns the line start and gives its length through out, and
                // Axis.DrawLine uses both for this mark's dashed line.
                start = AxisHelper.DrawLables(historyBitmap.PixelHeight, historyBitmap.PixelWidth, tickOrientation, Visibility.Visible, drawingContext, mark, tickAlignment, isInclined, labelAlignment, historyLength, previousPosInd, out length, ref previousXPos, ref previousXTextPos, txtHeight, txtBrush);
                Axis.DrawLine(tickOrientation, historyBitmap.PixelWidth, historyBitmap.PixelHeight, pen, null, mark, drawingContext, vertical, start, length);
            }
        }
    }
}
