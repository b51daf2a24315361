/*
 * A Windows Forms control that shows per-element amplitude samples as a false-colour image, with
 * elements across and samples upwards, plus axis labels, the scale in use, value statistics and a
 * tooltip for the value under the mouse. Data reaches DataReceived from the communication object
 * found in AcquireServices. AddSamplesToArray copies it into sampleArray and recomputes the
 * statistics, and the next paint rebuilds an 8-bit indexed bitmap through Double2LevelConverter
 * and one of three palettes. Settings arrive through SetInfo, and CalculateBITEParameters turns
 * the picture height and requested sample range into a decimation factor, a pixel repetition and a
 * sample window, which it writes to parameter proxies. The proxies are bound either directly when
 * locally activated or once the transceiver list reports a usable transceiver. The drawNewBitmap
 * flag, shared by the handlers and OnPaint, decides whether a paint rebuilds the image.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

#endregion Using directives

namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// Combines run control (AcquireServices, Start, Stop), parameter-server callbacks, the data
    /// callback and fixed object information in one control. All pixel and text drawing happens
    /// inside the Paint handler.
    /// </summary>
    public class BScanElementView : System.Windows.Forms.UserControl, IObjectRunControl, IParameterSubscriber2, IBiteCommunication, IObjectInfo
    {
        #region Fields

        /// <summary>
        /// Number of palette entries and of levels the converter maps a value onto, so that each
        /// level fits in one byte of an 8bpp pixel.
        /// </summary>
        private const int NoOfColors = 256;
        /// <summary>
        /// Processing and sample method applied whenever the BITE mode is anything other than
        /// element amplitude. Both the constructor and SetInfo use them.
        /// </summary>
        private const SpecialProcessingType NoneSpecialProcessing = SpecialProcessingType.Normal;
        private const ElementSampleMethodType NoneElementSampleMethod = ElementSampleMethodType.Amplitude;
        private const SpecialProcessingType ElementAmplitudeSpecialProcessing = SpecialProcessingType.NormalAndBITE;
        private const ElementSampleMethodType ElementAmplitudeElementSampleMethod = ElementSampleMethodType.Amplitude;
        /// <summary>
        /// The picture box sits 40 px from the left and 10 px from the top, and leaves 10 px on the
        /// right and 120 px below for the scroll bar and the text rows. This constant is also used
        /// as a colour component in two palettes, so changing it also changes those colours.
        /// </summary>
        private const int pictureBoxStartOffsetX = 40;
        private const int pictureBoxStartOffsetY = 10;
        private const int pictureBoxStopOffsetX = 10;
        private const int pictureBoxStopOffsetY = 120;
        /// <summary>
        /// The scroll bar starts 2 px below the picture and is 17 px tall. The text rows begin
        /// below it and are separated by infoTextsSpacingY.
        /// </summary>
        private const int hScrollBarStartOffsetY = 2;
        private const int hScrollBarHeight = 17;
        private const int elementTextStartOffsetY = 5;
        private const int infoTextStartOffsetY = 5;
        private const int infoTextsSpacingY = 5;

        /// <summary>
        /// Reused from one redraw to the next and replaced only when the picture box size changes.
        /// </summary>
        private Bitmap m_bmBScan;
        private System.Drawing.Imaging.ColorPalette m_cpGreyBScan;
        private System.Drawing.Imaging.ColorPalette m_cpColor64BScan;
        private System.Drawing.Imaging.ColorPalette m_cpColor256BScan;
        /// <summary>
        /// Copied from the scroll bar value at each bitmap draw. ElementNumber, the labels and the
        /// tooltip all offset column indices by it.
        /// </summary>
        private int firstElementShown;
        /// <summary>
        /// Scale method actually used for the last bitmap. It drives the scale text and is kept
        /// apart from the requested scaleMethod.
        /// </summary>
        private Double2LevelConverter.ScaleMethodType scaleMethodShown;
        /// <summary>
        /// Recomputed over the whole array on every data set. A smallest non-zero value of 0.0
        /// means no non-zero value has been seen yet.
        /// </summary>
        private int zeroValuesReceived;
        private int nonZeroValuesReceived;
        private double smallestNonZeroValueReceived;
        private double largestValueReceived;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.HScrollBar hScrollBar1;
        private SpecialProcessingType specialProcessing;
        private BITEModeType bITEMode;
        private DecimationMethodType decimationMethod;
        private ElementSampleMethodType elementSampleMethod;
        private int startSample;
        private int sampleRange;
        /// <summary>
        /// Requested number of pixel rows per sample. CalculateBITEParameters derives the value
        /// actually drawn into duplicateSamplePixels and may change it to fill the height.
        /// </summary>
        private int wantedDuplicateSamplePixels;
        private int duplicateElementPixels;
        private Double2LevelConverter.ScaleMethodType scaleMethod;
        private bool autoScale;
        private ScaleColorType scaleColor;
        private double manualScaleMin;
        private double manualScaleMax;
        private bool locallyActivated;
        /// <summary>
        /// Zero means there is no transceiver-list subscription. The same number filters
        /// NotifyValueChanged calls.
        /// </summary>
        private int SubscribeTransceiverCookie;
        private IParameterServerDN paramServer;
        private ParameterProxySet paramSet;
        /// <summary>
        /// Latest received data. It stays null until the first data set arrives and becomes null
        /// again when data comes in while processing is Normal. OnPaint shows the image when it
        /// holds samples and draws a cross otherwise.
        /// </summary>
        private ElementAmplitudeData sampleArray;
        /// <summary>
        /// Reused across "Test" requests and fed through the same path as real data.
        /// </summary>
        private ElementAmplitudeData testSampleArray;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        private IInformation topLevelManager;
        private ElementDataReception communicationObject;
        private string description;
        private int iD;

        /// <summary>
        /// Element counts used until the server reports element numbers. The element count times
        /// duplicateElementPixels limits the picture width, and tdElementVertical is the divisor in
        /// CardNumber.
        /// </summary>
        private int NoOfTdElements = 800;
        private int tdElementVertical = 20;
        private int decimationFactor = 1;
        private int duplicateSamplePixels = 1;
        /// <summary>
        /// Written by DrawBScanBitMap and read by the axis labels.
        /// </summary>
        private int noOfElementsShown = 800;
        private int noOfSamplesShown = 400;
        /// <summary>
        /// Number of samples requested per element for one picture. It sets the last sample sent to
        /// the server and the size of the test pattern.
        /// </summary>
        private int noOfBitmapSamples = 400;
        private double scaleMinShown = 0.1;
        private double scaleMaxShown = 1.0;
        /// <summary>
        /// Set by every change that alters the image and cleared only after a bitmap has been drawn
        /// without error.
        /// </summary>
        private bool drawNewBitmap = true;
        /// <summary>
        /// First segment of every subscription path. AcquireServices replaces it with the unique
        /// name of a remote active data source.
        /// </summary>
        private string serverApplicationPrefix = "Local";
        /// <summary>
        /// Proxies for server-side parameters, bound to their paths in AddBiteParameters. Most
        /// writes to them are guarded by IsValid.
        /// </summary>
        private IntParameterProxy BITEFirstElementSample = new IntParameterProxy();
        private IntParameterProxy BITELastElementSample = new IntParameterProxy();
        private IntParameterProxy BITEDecimationMethod = new IntParameterProxy();
        private IntParameterProxy BITEDecimationFactor = new IntParameterProxy();
        private IntParameterProxy SpecialProcessing = new IntParameterProxy();
        private IntParameterProxy BITEPort = new IntParameterProxy();
        private IntParameterProxy ElementSampleMethod = new IntParameterProxy();
        private IntParameterProxy ElementNumberX = new IntParameterProxy();
        private IntParameterProxy ElementNumberY = new IntParameterProxy();
        private StringParameterProxy systemName = new StringParameterProxy();
        /// <summary>
        /// Transceiver name chosen in NotifyValueChanged. It forms part of the remote parameter
        /// paths.
        /// </summary>
        private string Transceiver = "";
        private string name = "BScanElementView";

        #endregion Fields

        /// <summary>
        /// Stores the initial display and acquisition settings, derives processing and sample
        /// method from the BITE mode, builds the controls and then the three palettes. Services and
        /// subscriptions are set up later, by AcquireServices and Start.
        /// </summary>
        public BScanElementView(object TopLevel, BITEModeType BITEMode, int StartSample, int SampleRange, DecimationMethodType DecimationMethod, bool AutoScale, double ManualScaleMin, double ManualScaleMax, Double2LevelConverter.ScaleMethodType ScaleMethod, ScaleColorType ScaleColor, int DuplicateElementPixels, int DuplicateSamplePixels, bool local)
        {
            // Only an IInformation top level is kept. It is later asked for the communication
            // object and told the current BScan mode.
            if (TopLevel is IInformation)
                topLevelManager = (IInformation)TopLevel;

            locallyActivated = local;

            bITEMode = BITEMode;
            // Element amplitude mode asks for normal plus BITE processing. Any other mode falls
            // back to the None constants, which makes CalculateBITEParameters return early.
            if (bITEMode == BITEModeType.ElementAmplitude)
            {
                specialProcessing = SpecialProcessingType.NormalAndBITE;
                elementSampleMethod = ElementSampleMethodType.Amplitude;
            }
            else
            {
                specialProcessing = NoneSpecialProcessing;
                elementSampleMethod = NoneElementSampleMethod;
            }
            // Reports the BITE mode to the top level under "BScanActive". SetInfo repeats this
            // when the mode changes.
            topLevelManager.SetInfo("BScanActive", bITEMode);
            startSample = StartSample;
            sampleRange = SampleRange;
            decimationMethod = DecimationMethod;
            autoScale = AutoScale;
            manualScaleMin = ManualScaleMin;
            manualScaleMax = ManualScaleMax;
            scaleMethod = ScaleMethod;
            scaleColor = ScaleColor;
            duplicateElementPixels = DuplicateElementPixels;
            // Only the requested value is stored. The rows actually used per sample are computed
            // in CalculateBITEParameters once the picture height is known.
            wantedDuplicateSamplePixels = DuplicateSamplePixels;


            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();

            // Built after InitializeComponent, so the size applied from the resources is in place
            // when each palette's temporary bitmap is created from Width and Height.
            MakeColor256Palette();
            MakeColor64Palette();
            MakeGreyPalette();
        }

        #region Properties

        /// <summary>
        /// Read by NotifyValueChanged. Null or empty means the first recognised transceiver in the
        /// reported list is used.
        /// </summary>
        public string PreferredTransceiver { get; set; }

        #endregion Properties


        #region Disposal
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which holds the tooltip. The bitmap and palettes
            // are not released here.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Disposal

        /** <summary>
         *	Required method for Designer support - do not modify the 
         *	contents of this method with the code editor
         *  </summary> 
         */
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BScanElementView));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // hScrollBar1
            // 
            resources.ApplyResources(this.hScrollBar1, "hScrollBar1");
            this.hScrollBar1.Maximum = 799;
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
            // 
            // BScanElementView
            // 
            this.Controls.Add(this.hScrollBar1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "BScanElementView";
            resources.ApplyResources(this, "$this");
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.SizeChanged += new System.EventHandler(this.OnSize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Lays out the picture box and scroll bar from the control size, then recomputes the
        /// acquisition window and asks for a new bitmap. SetInfo also calls it with null arguments
        /// when the element pixel width changes, and ElementNumber_ValueChangeEvent posts it to the
        /// UI thread.
        /// </summary>
        private void OnSize(object sender, System.EventArgs e)
        {
            pictureBox1.Location = new System.Drawing.Point(pictureBoxStartOffsetX, pictureBoxStartOffsetY);
            // Example: Width 900 with 800 elements at 1 px gives 900-40-10 = 850, which is at
            // least 800. The width is trimmed to 800 and the flag is cleared, so the scroll bar is
            // disabled.
            int pictureBoxWidth = Width - pictureBoxStartOffsetX - pictureBoxStopOffsetX;
            bool elementPixelsFitsOnScreen = true;
            int noOfTdElements = NoOfTdElements;
            // Despite its name, the flag is true only when the elements do not all fit, which is
            // the case that needs scrolling.
            if (pictureBoxWidth >= noOfTdElements * duplicateElementPixels)
            {
                pictureBoxWidth = noOfTdElements * duplicateElementPixels;
                elementPixelsFitsOnScreen = false;
            }
            pictureBox1.Width = pictureBoxWidth;
            // The picture keeps 120 px free below it for the scroll bar, the element labels and
            // the two text rows.
            pictureBox1.Height = Height - pictureBoxStartOffsetY - pictureBoxStopOffsetY;
            hScrollBar1.Location = new System.Drawing.Point(pictureBoxStartOffsetX, pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY);
            hScrollBar1.Size = new System.Drawing.Size(pictureBoxWidth, hScrollBarHeight);
            // Every resize scrolls back to the first element.
            hScrollBar1.Value = 0;
            // Example: Width 500 gives 450 px for 800 elements at 1 px. LargeChange is 450 and
            // Maximum is 350+450-1 = 799, so the reachable Value runs from 0 to 350 and the last
            // page shows elements 350 to 799.
            if (elementPixelsFitsOnScreen && noOfTdElements > 0 && pictureBoxWidth > 0)
            {
                hScrollBar1.Enabled = true;
                int maxElementsOnScreen = pictureBoxWidth / duplicateElementPixels;
                int numberOfOffScreenElements = noOfTdElements - maxElementsOnScreen;
                hScrollBar1.LargeChange = maxElementsOnScreen;
                hScrollBar1.Maximum = numberOfOffScreenElements + hScrollBar1.LargeChange - 1;
            }
            else
            {
                // Used when everything fits or there is nothing to show. The bar is disabled and
                // gets the same maximum the designer gives it.
                hScrollBar1.Maximum = 799;
                hScrollBar1.Enabled = false;
            }
            if (noOfTdElements != NoOfTdElements)
            {
                MsgLog.LogDebugMessage("No of elements changed from " + noOfTdElements.ToString() + " to " + NoOfTdElements.ToString());
            }
            // The picture height feeds the decimation factor and the sample count, so these are
            // recomputed before the redraw.
            CalculateBITEParameters();
            drawNewBitmap = true;
            this.Invalidate();
        }

        /// <summary>
        /// Rebuilds the bitmap if flagged and draws the labels. Without samples it hides the
        /// picture box and draws a white outline with both diagonals in its place.
        /// </summary>
        private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (drawNewBitmap)
                DrawBScanBitMap();
            DrawCoordinateSystem(e);
            // With data, the image is the picture box background, so making the box visible is all
            // that is needed.
            if (sampleArray != null && sampleArray.NoOfSamples > 0)
            {
                pictureBox1.Visible = true;
                return;
            }
            // Coordinates are in control space, offset by the picture box start, because the box
            // itself is hidden while the cross is drawn.
            if (pictureBox1.Height > 0 && pictureBox1.Width > 0)
            {
                pictureBox1.Visible = false;
                Graphics graphics = e.Graphics;
                Pen pen = new Pen(Color.White);
                pen.Width = 2f;
                Point topLeft = new Point(pictureBoxStartOffsetX + 1, pictureBoxStartOffsetY + 1);
                Point topRight = new Point(pictureBoxStartOffsetX + pictureBox1.Width - 1, pictureBoxStartOffsetY + 1);
                Point bottomRight = new Point(pictureBoxStartOffsetX + pictureBox1.Width - 1, pictureBoxStartOffsetY + pictureBox1.Height - 1);
                Point bottomLeft = new Point(pictureBoxStartOffsetX + 1, pictureBoxStartOffsetY + pictureBox1.Height - 1);
                graphics.DrawLine(pen, topLeft, bottomRight);
                graphics.DrawLine(pen, topRight, bottomLeft);
                graphics.DrawLine(pen, topLeft, topRight);
                graphics.DrawLine(pen, topRight, bottomRight);
                graphics.DrawLine(pen, bottomRight, bottomLeft);
                graphics.DrawLine(pen, bottomLeft, topLeft);
            }
            else
                pictureBox1.Visible = true;
        }

        /// <summary>
        /// Draws the first, centre and last element labels under the scroll bar, the sample numbers
        /// at the top and bottom left of the picture, a rotated "Samples" title, and two text rows
        /// for scale and statistics. Any exception is swallowed, so a failed label draw leaves the
        /// rest of the paint intact.
        /// </summary>
        private void DrawCoordinateSystem(PaintEventArgs e)
        {
            try
            {
                if (sampleArray == null || sampleArray.NoOfSamples <= 0 || pictureBox1.Height <= 0 || pictureBox1.Width <= 0)
                    return;
                Graphics graphics = e.Graphics;
                Font defaultFont = Control.DefaultFont;
                SolidBrush solidBrush = new SolidBrush(Control.DefaultForeColor);
                // ElementNumber(0) maps the leftmost column through the scroll offset and any
                // system-specific reordering.
                string firstElementLabel = ElementNumber(0).ToString();
                PointF point = new PointF(pictureBoxStartOffsetX, pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY + hScrollBarHeight + infoTextStartOffsetY);
                graphics.DrawString(firstElementLabel, defaultFont, (Brush)solidBrush, point);
                string elementsTitle = "Elements";
                SizeF sizeF = graphics.MeasureString(elementsTitle, defaultFont);
                point = new PointF(pictureBoxStartOffsetX + (pictureBox1.Width - (int)sizeF.Width) / 2, pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY + hScrollBarHeight + infoTextStartOffsetY);
                graphics.DrawString(elementsTitle, defaultFont, (Brush)solidBrush, point);
                // Example: first element 0 with 801 columns drawn gives 800. This equals an
                // element count of 800 and is clamped to 799. The offset is subtracted again
                // because ElementNumber adds firstElementShown itself.
                int numberOfShownElements = firstElementShown + noOfElementsShown - 1;
                if (numberOfShownElements == NoOfTdElements)
                    numberOfShownElements = NoOfTdElements - 1;
                string lastElementLabel = ElementNumber(numberOfShownElements - firstElementShown).ToString();
                sizeF = graphics.MeasureString(lastElementLabel, defaultFont);
                point = new PointF((float)(pictureBoxStartOffsetX + pictureBox1.Width - (int)sizeF.Width), pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY + hScrollBarHeight + infoTextStartOffsetY);
                graphics.DrawString(lastElementLabel, defaultFont, (Brush)solidBrush, point);
                // Example: first sample 100, 400 samples shown and decimation 3 give 100 + 399*3 =
                // 1297 at the top edge.
                int sampleNumberTop = sampleArray.FirstElementSample + (noOfSamplesShown - 1) * sampleArray.DecimationFactor;
                string topSampleLabel = sampleNumberTop.ToString();
                sizeF = graphics.MeasureString(topSampleLabel, defaultFont);
                point = new PointF((pictureBoxStartOffsetX - sizeF.Width) / 2f, pictureBoxStartOffsetY);
                graphics.DrawString(topSampleLabel, defaultFont, (Brush)solidBrush, point);
                // Only when not locally activated, each sample number is also multiplied by the
                // fixed factor and shown with an "m" suffix, rounded to whole units.
                if (!locallyActivated)
                {
                    string topMetreLabel = "(" + (Convert.ToDouble(sampleNumberTop) * 0.01184).ToString("f0") + "m)";
                    sizeF = graphics.MeasureString(topMetreLabel, defaultFont);
                    point = new PointF((pictureBoxStartOffsetX - sizeF.Width) / 2f, pictureBoxStartOffsetY + defaultFont.GetHeight());
                    graphics.DrawString(topMetreLabel, defaultFont, (Brush)solidBrush, point);
                }
                string bottomSampleLabel = sampleArray.FirstElementSample.ToString();
                sizeF = graphics.MeasureString(bottomSampleLabel, defaultFont);
                point = new PointF((pictureBoxStartOffsetX - sizeF.Width) / 2f, pictureBoxStartOffsetY + pictureBox1.Height - defaultFont.GetHeight());
                graphics.DrawString(bottomSampleLabel, defaultFont, (Brush)solidBrush, point);
                if (!locallyActivated)
                {
                    string bottomMetreLabel = "(" + (Convert.ToDouble(sampleArray.FirstElementSample) * 0.01184).ToString("f0") + "m)";
                    sizeF = graphics.MeasureString(bottomMetreLabel, defaultFont);
                    point = new PointF((pictureBoxStartOffsetX - sizeF.Width) / 2f, pictureBoxStartOffsetY + pictureBox1.Height);
                    graphics.DrawString(bottomMetreLabel, defaultFont, (Brush)solidBrush, point);
                }

                string samplesTitle = "Samples";
                sizeF = graphics.MeasureString(samplesTitle, defaultFont);
                // The point is given in the rotated coordinate frame. Its x runs down the picture
                // height to centre the title, and its negative y places the text left of the
                // picture box, between the control edge and the picture. The transform is undone
                // at once, so later text is drawn upright.
                point = new PointF(pictureBoxStartOffsetY + (pictureBox1.Height - sizeF.Width) / 2f, -(pictureBoxStartOffsetX + defaultFont.GetHeight()) / 2f);
                graphics.RotateTransform(90f);
                graphics.DrawString(samplesTitle, defaultFont, (Brush)solidBrush, point);
                graphics.RotateTransform(-90f);
                // The dB figure is appended only for positive bounds. A manual minimum at or below
                // zero shows float.Epsilon here.
                string scaleText = ((int)scaleMethodShown == (int)Double2LevelConverter.ScaleMethodType.Logarithmic ? "Logarithmic" : "Linear") + " scale from " + scaleMinShown.ToString() + (scaleMinShown > 0.0 ? " (" + Double2LevelConverter.dB(scaleMinShown).ToString("f2") + " dB)" : "") + " to " + scaleMaxShown.ToString() + (scaleMaxShown > 0.0 ? " (" + Double2LevelConverter.dB(scaleMaxShown).ToString("f2") + " dB)" : "");
                point = new PointF(pictureBoxStartOffsetX, pictureBoxStartOffsetY + pictureBox1.Height + hScrollBarStartOffsetY + hScrollBarHeight + infoTextStartOffsetY + defaultFont.GetHeight() + infoTextsSpacingY);
                graphics.DrawString(scaleText, defaultFont, (Brush)solidBrush, point);
                // Summarises the latest data set. Zero values are counted but never enter the
                // minimum.
                string statisticsText = "Min.non-zero:" + smallestNonZeroValueReceived.ToString() + (smallestNonZeroValueReceived > 0.0 ? " (" + Double2LevelConverter.dB(smallestNonZeroValueReceived).ToString("f2") + " dB)" : "") + " Max.:" + largestValueReceived.ToString() + (largestValueReceived > 0.0 ? " (" + Double2LevelConverter.dB(largestValueReceived).ToString("f2") + " dB)" : "") + " Non-zeroes:" + nonZeroValuesReceived.ToString() + " Zeroes:" + zeroValuesReceived.ToString();

                point = new PointF(point.X, point.Y + defaultFont.GetHeight() + infoTextsSpacingY);
                graphics.DrawString(statisticsText, defaultFont, (Brush)solidBrush, point);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses the display scale, then fills an 8bpp indexed bitmap with one level per element
        /// and sample, flipped so the first sample is at the bottom. It picks the palette, hands
        /// the bitmap to the picture box and clears drawNewBitmap. It reads firstElementShown from
        /// the scroll bar and records how many elements and samples were drawn.
        /// </summary>
        private unsafe void DrawBScanBitMap()
        {
            try
            {
                if (sampleArray == null || sampleArray.NoOfSamples <= 0 || pictureBox1.Height <= 0 || pictureBox1.Width <= 0)
                    return;
                // The branches run in order. A manual range is taken as is when its minimum is
                // positive and below its maximum. A minimum at or below zero becomes
                // float.Epsilon. A positive minimum at or above the maximum spans a factor of
                // 1000. In auto mode, no non-zero data gives 0.1 to 1.0, a single repeated value v
                // gives v/10 to v*10, and otherwise the observed non-zero range is used.
                scaleMethodShown = scaleMethod;
                if (!autoScale && manualScaleMin > 0.0 && manualScaleMin < manualScaleMax)
                {
                    scaleMinShown = manualScaleMin;
                    scaleMaxShown = manualScaleMax;
                }
                else if (!autoScale && manualScaleMin <= 0.0)
                {
                    // Example: manual 0 to 0.5 shows float.Epsilon to 0.5. Manual 0 to 0 shows
                    // float.Epsilon to 1.0.
                    scaleMinShown = float.Epsilon;
                    if (manualScaleMin < manualScaleMax)
                        scaleMaxShown = manualScaleMax;
                    else
                        scaleMaxShown = 1.0;
                }
                else if (!autoScale && manualScaleMin >= manualScaleMax)
                {
                    // Example: manual 0.2 to 0.1 shows 0.2 to 200.
                    scaleMinShown = manualScaleMin;
                    scaleMaxShown = manualScaleMin * 1000.0;
                }
                else if (nonZeroValuesReceived == 0)
                {
                    // Reached in auto mode when every received value is zero.
                    scaleMinShown = 0.1;
                    scaleMaxShown = 1.0;
                }
                else if (smallestNonZeroValueReceived == largestValueReceived)
                {
                    // Example: every non-zero value equal to 0.5 gives 0.05 to 5.
                    scaleMinShown = largestValueReceived / 10.0;
                    scaleMaxShown = largestValueReceived * 10.0;
                }
                else
                {
                    scaleMinShown = smallestNonZeroValueReceived;
                    scaleMaxShown = largestValueReceived;
                }
                // Maps a sample value to one of 256 levels, which are used directly as palette
                // indices.
                Double2LevelConverter double2LevelConverter = new Double2LevelConverter(scaleMethodShown, NoOfColors, scaleMinShown, scaleMaxShown);
                // The existing bitmap is reused when its size still matches, so only the pixel
                // data is rewritten.
                if (m_bmBScan == null || m_bmBScan.Height != pictureBox1.Height || m_bmBScan.Width != pictureBox1.Width)
                    m_bmBScan = new Bitmap(pictureBox1.Width, pictureBox1.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                System.Drawing.Size bitmapSize = new System.Drawing.Size(pictureBox1.Width, pictureBox1.Height);
                Point point = new Point();
                Rectangle rect = new Rectangle(point, bitmapSize);
                // The lock is released in the finally block even if the fill throws. The outer
                // catch then leaves drawNewBitmap set, so the next paint tries again.
                System.Drawing.Imaging.BitmapData bitmapdata = m_bmBScan.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                try
                {
                byte* pixels = (byte*)bitmapdata.Scan0.ToPointer();
                // Scrolling changes only this offset. The data array is not touched.
                firstElementShown = hScrollBar1.Value;
                int sampleIndex = 0;
                // Each sample fills duplicateSamplePixels rows and each element fills
                // duplicateElementPixels columns; both must be at least 1, because a zero leaves
                // row or column unchanged and the loop never ends.
                for (int row = 0; row < pictureBox1.Height; )
                {
                    for (int rowRepeat = 0; rowRepeat < duplicateSamplePixels && row < pictureBox1.Height; ++rowRepeat, ++row)
                    {
                        // Counted afresh for each row. After the loops it holds the number of
                        // element groups across the width, rounded up when the last group is cut
                        // off.
                        noOfElementsShown = 0;
                        for (int column = 0; column < pictureBox1.Width; ++noOfElementsShown)
                        {
                            int elementNumber = ElementNumber(noOfElementsShown);
                            byte level = 0;
                            // Columns past the last element and rows past the received samples get
                            // level 0, the first palette entry.
                            if (elementNumber < sampleArray.NumberOfElements && elementNumber >= 0 && sampleIndex < sampleArray.NoOfSamples)
                                level = (byte)double2LevelConverter.Level(sampleArray.f[elementNumber, sampleIndex]);
                            // Pixel rows are written bottom-up, at Height-row-1, using the stride,
                            // so sample 0 lands on the last row of the bitmap.
                            for (int columnRepeat = 0; columnRepeat < duplicateElementPixels && column < pictureBox1.Width; ++columnRepeat, ++column)
                                pixels[(m_bmBScan.Height - row - 1) * bitmapdata.Stride + column] = level;
                        }
                    }
                    // Moves to the next sample only after its duplicateSamplePixels rows are
                    // filled. The last sample may be cut off at the top.
                    ++sampleIndex;
                }
                // Example: height 400 at 2 rows per sample gives 200. A partly drawn last sample
                // still counts.
                noOfSamplesShown = sampleIndex;
                // Any colour setting other than the two colour types uses the grey palette.
                if (scaleColor == ScaleColorType.Color256)
                    m_bmBScan.Palette = m_cpColor256BScan;
                else if (scaleColor == ScaleColorType.Color64)
                    m_bmBScan.Palette = m_cpColor64BScan;
                else
                    m_bmBScan.Palette = m_cpGreyBScan;
                }
                finally
                {
                    m_bmBScan.UnlockBits(bitmapdata);
                }
                // Clearing the property first makes the control see a change even when the same
                // bitmap instance is assigned again.
                pictureBox1.BackgroundImage = null;
                pictureBox1.BackgroundImage = m_bmBScan;
                // Left set if an exception occurs earlier, which makes the next paint retry.
                drawNewBitmap = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores a data set, copying into the existing array or creating one sized to the current
        /// element count. It recounts zeros and non-zeros and finds the smallest non-zero and
        /// largest values, then asks for a new bitmap. Objects of any other type are ignored.
        /// </summary>
        private void AddSamplesToArray(object o)
        {
            ElementAmplitudeData elementAmplitudeData = o as ElementAmplitudeData;
            if (elementAmplitudeData == null)
                return;
            // The stored array is reused from the second data set on.
            if (sampleArray != null)
                sampleArray.Set(elementAmplitudeData);
            else
            {
                sampleArray = new ElementAmplitudeData(elementAmplitudeData);
                // The element count comes from the server-reported element numbers, not from the
                // incoming data.
                sampleArray.NumberOfElements = NoOfTdElements;
            }
            // Example: values 0, 0.2, 0.05 and 0 give 2 zeros, 2 non-zeros, a smallest non-zero of
            // 0.05 and a largest of 0.2.
            zeroValuesReceived = 0;
            nonZeroValuesReceived = 0;
            smallestNonZeroValueReceived = 0.0;
            largestValueReceived = 0.0;
            for (int element = 0; element < sampleArray.NumberOfElements; ++element)
            {
                for (int sample = 0; sample < sampleArray.NoOfSamples; ++sample)
                {
                    double value = (double)sampleArray.f[element, sample];
                    if (value == 0.0)
                        ++zeroValuesReceived;
                    else
                    {
                        ++nonZeroValuesReceived;
                        if (value < smallestNonZeroValueReceived || smallestNonZeroValueReceived == 0.0)
                            smallestNonZeroValueReceived = value;
                        if (value > largestValueReceived)
                            largestValueReceived = value;
                    }
                }
            }
            // Invalidate only schedules the paint, which is where the bitmap is rebuilt.
            drawNewBitmap = true;
            Invalidate();
        }

        /// <summary>
        /// Builds a 256-entry palette in three bands of 85, 85 and 86 entries. Each band ramps its
        /// colour components with the entry index, and Math.Min keeps rising components at 255 or
        /// below.
        /// </summary>
        private void MakeColor256Palette()
        {
            // A temporary 8bpp bitmap is the source of a 256-entry ColorPalette, because that type
            // cannot be constructed directly.
            Bitmap bitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            m_cpColor256BScan = bitmap.Palette;
            for (int y1 = 0; y1 < 85; ++y1)
                m_cpColor256BScan.Entries[y1] = Color.FromArgb(y1 / 2, y1 / 2, y1 * 3);
            // The second band starts its red and green at the value of pictureBoxStartOffsetX.
            for (int y2 = 0; y2 < 85; ++y2)
                m_cpColor256BScan.Entries[y2 + 85] = Color.FromArgb(pictureBoxStartOffsetX + y2 / 2, Math.Min(byte.MaxValue, pictureBoxStartOffsetX + y2 * 3), byte.MaxValue - y2 * 3);
            for (int y3 = 0; y3 < 86; ++y3)
                m_cpColor256BScan.Entries[y3 + 170] = Color.FromArgb(Math.Min(byte.MaxValue, 80 + y3 * 3), byte.MaxValue - y3 * 3, 0);
        }

        /// <summary>
        /// Builds a stepped palette with the same three-band shape. Each colour fills four
        /// consecutive entries, giving 21 + 21 + 22 = 64 distinct colours over entries 0–83, 84–167
        /// and 168–255. Because the components are computed from the band offset in steps of four,
        /// each band reaches its final colours after fewer distinct steps than in the 256-colour
        /// palette.
        /// </summary>
        private void MakeColor64Palette()
        {
            Bitmap bitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            m_cpColor64BScan = bitmap.Palette;
            for (int index = 0; index < 84; index += 4)
            {
                m_cpColor64BScan.Entries[index + 0] = Color.FromArgb(index / 2, index / 2, index * 3);
                m_cpColor64BScan.Entries[index + 1] = Color.FromArgb(index / 2, index / 2, index * 3);
                m_cpColor64BScan.Entries[index + 2] = Color.FromArgb(index / 2, index / 2, index * 3);
                m_cpColor64BScan.Entries[index + 3] = Color.FromArgb(index / 2, index / 2, index * 3);
            }
            for (int index = 0; index < 84; index += 4)
            {
                m_cpColor64BScan.Entries[index + 84] = Color.FromArgb(pictureBoxStartOffsetX + index / 2, Math.Min(byte.MaxValue, pictureBoxStartOffsetX + index * 3), byte.MaxValue - index * 3);
                m_cpColor64BScan.Entries[index + 84 + 1] = Color.FromArgb(pictureBoxStartOffsetX + index / 2, Math.Min(byte.MaxValue, pictureBoxStartOffsetX + index * 3), byte.MaxValue - index * 3);
                m_cpColor64BScan.Entries[index + 84 + 2] = Color.FromArgb(pictureBoxStartOffsetX + index / 2, Math.Min(byte.MaxValue, pictureBoxStartOffsetX + index * 3), byte.MaxValue - index * 3);
                m_cpColor64BScan.Entries[index + 84 + 3] = Color.FromArgb(pictureBoxStartOffsetX + index / 2, Math.Min(byte.MaxValue, pictureBoxStartOffsetX + index * 3), byte.MaxValue - index * 3);
            }
            for (int index = 0; index < 88; index += 4)
            {
                m_cpColor64BScan.Entries[index + 168 + 0] = Color.FromArgb(Math.Min(byte.MaxValue, 80 + index * 3), byte.MaxValue - index * 3, 0);
                m_cpColor64BScan.Entries[index + 168 + 1] = Color.FromArgb(Math.Min(byte.MaxValue, 80 + index * 3), byte.MaxValue - index * 3, 0);
                m_cpColor64BScan.Entries[index + 168 + 2] = Color.FromArgb(Math.Min(byte.MaxValue, 80 + index * 3), byte.MaxValue - index * 3, 0);
                m_cpColor64BScan.Entries[index + 168 + 3] = Color.FromArgb(Math.Min(byte.MaxValue, 80 + index * 3), byte.MaxValue - index * 3, 0);
            }
        }

        /// <summary>
        /// Maps each level y to grey (y, y, y), so level 0 is black and 255 is white.
        /// </summary>
        private void MakeGreyPalette()
        {
            Bitmap bitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            m_cpGreyBScan = bitmap.Palette;
            for (int y = 0; y < NoOfColors; ++y)
                m_cpGreyBScan.Entries[y] = Color.FromArgb(y, y, y);
        }

        /// <summary>
        /// Applies one named setting, unboxing o to the type that key expects. A wrong type throws
        /// InvalidCastException. Most keys flag a redraw, and keys that affect acquisition also
        /// rerun CalculateBITEParameters. Unknown keys are only logged.
        /// </summary>
        public void SetInfo(string InfoType, object o)
        {
            if (InfoType == "BiteMode")
            {
                // Repeats the constructor's mapping, reports the mode to the top level and writes
                // processing and sample method to the server when the proxies are valid.
                bITEMode = (BITEModeType)o;
                if (bITEMode == BITEModeType.ElementAmplitude)
                {
                    specialProcessing = SpecialProcessingType.NormalAndBITE;
                    elementSampleMethod = ElementSampleMethodType.Amplitude;
                }
                else
                {
                    specialProcessing = NoneSpecialProcessing;
                    elementSampleMethod = NoneElementSampleMethod;
                }
                topLevelManager.SetInfo("BScanActive", bITEMode);
                if (SpecialProcessing.IsValid())
                    SpecialProcessing.Set(specialProcessing);
                if (ElementSampleMethod.IsValid())
                    ElementSampleMethod.Set(elementSampleMethod);
                CalculateBITEParameters();
            }
            else if (InfoType == "StartSample")
            {
                // The start sample is sent to the server as the first element sample by
                // CalculateBITEParameters.
                startSample = (int)o;
                CalculateBITEParameters();
                drawNewBitmap = true;
                Invalidate();
            }
            else if (InfoType == "SampleRange")
            {
                sampleRange = (int)o;
                CalculateBITEParameters();
                drawNewBitmap = true;
                Invalidate();
            }
            else if (InfoType == "DecimationMethod")
            {
                // Only forwarded to the server and not redrawn. The early return applies when the
                // proxy is not valid.
                decimationMethod = (DecimationMethodType)o;
                if (BITEDecimationMethod.IsValid())
                    BITEDecimationMethod.Set(decimationMethod);
                else
                    return;
            }
            else if (InfoType == "ScaleMode")
            {
                // True selects automatic scaling from the received statistics.
                autoScale = (bool)o;
                drawNewBitmap = true;
                Invalidate();
            }
            else if (InfoType == "ManualScaleMin")
            {
                // Manual bounds are used only when auto scaling is off, so a redraw is needed only
                // then.
                manualScaleMin = (double)o;
                if (!autoScale)
                {
                    drawNewBitmap = true;
                    Invalidate();
                }
            }
            else if (InfoType == "ManualScaleMax")
            {
                manualScaleMax = (double)o;
                if (!autoScale)
                {
                    drawNewBitmap = true;
                    Invalidate();
                }
            }
            else if (InfoType == "ScaleMethod")
            {
                scaleMethod = (Double2LevelConverter.ScaleMethodType)o;
                drawNewBitmap = true;
                Invalidate();
            }
            else if (InfoType == "ScaleColor")
            {
                scaleColor = (ScaleColorType)o;
                drawNewBitmap = true;
                Invalidate();
            }
            else if (InfoType == "DuplicateElementPixels")
            {
                // The element width changes the picture width and the scroll range, so a full
                // relayout runs through OnSize.
                duplicateElementPixels = (int)o;
                OnSize((object)null, (EventArgs)null);
            }
            else if (InfoType == "DuplicateSamplePixels")
            {
                // Rows per sample change the decimation factor and sample count sent to the
                // server, as well as the image.
                wantedDuplicateSamplePixels = (int)o;
                CalculateBITEParameters();
                drawNewBitmap = true;
                Invalidate();
            }
            else if (InfoType == "Test")
            {
                // Builds a synthetic ramp over the current window and sends it through
                // AddSamplesToArray as if received. No more than 1200 samples are generated.
                if (testSampleArray == null)
                    testSampleArray = new ElementAmplitudeData();
                testSampleArray.FirstElementSample = startSample;
                testSampleArray.DecimationFactor = decimationFactor;
                testSampleArray.NoOfSamples = noOfBitmapSamples;
                if (testSampleArray.NoOfSamples > 1200)
                    testSampleArray.NoOfSamples = 1200;
                // Example: element 10 at sample 30 gets 40/2000 = 0.02.
                for (int element = 0; element < testSampleArray.NumberOfElements; ++element)
                    for (int sample = 0; sample < testSampleArray.NoOfSamples; ++sample)
                        testSampleArray.f[element, sample] = (float)(element + sample) / 2000f;
                AddSamplesToArray((object)testSampleArray);
            }
            else
                MsgLog.LogDebugMessage("BScanElementView.SetInfo(" + InfoType + "): Unknown parameter!");
        }

        /// <summary>
        /// DrawBScanBitMap reads the new scroll value itself, so flagging a redraw is enough.
        /// </summary>
        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            drawNewBitmap = true;
            Invalidate();
        }

        /// <summary>
        /// In local mode the parameters are bound and initialised straight away. Otherwise a single
        /// subscription to the transceiver list is made, and NotifyValueChanged then binds the
        /// parameters for a matching transceiver. Errors are logged and not rethrown.
        /// </summary>
        private void StartSubscription()
        {
            try
            {
                if (locallyActivated)
                {
                    AddBiteParameters();
                    InitiateBiteParameters();
                }
                else if (paramServer != null)
                {
                    int plErr = 4;
                    string vPath = serverApplicationPrefix + "/";
                    // A non-zero cookie means the subscription already exists, so repeated calls
                    // do not subscribe again.
                    if (SubscribeTransceiverCookie == 0)
                    {
                        string path = vPath + EKText.TransceiverMgrString + "/" + EKText.TransceiversString;
                        paramServer.Subscribe_r(path, (object)this, out SubscribeTransceiverCookie, out plErr);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BScanElementView Exception in StartSubscription" + ex.Message);
            }
        }

        /// <summary>
        /// Ends the transceiver-list subscription if one exists. Zeroing the cookie lets a later
        /// StartSubscription subscribe again.
        /// </summary>
        private void CloseSubscription()
        {
            try
            {
                if (paramServer != null)
                {
                    int plErr = 4;
                    string vPath = serverApplicationPrefix + "/";
                    if (SubscribeTransceiverCookie != 0)
                    {
                        string path = vPath + EKText.TransceiverMgrString + "/" + EKText.TransceiversString;
                        paramServer.CloseSubscriptionNC_r(path, SubscribeTransceiverCookie, out plErr);
                        SubscribeTransceiverCookie = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BScanElementView Exception in CloseSubscription" + ex.Message);
            }
        }

        /// <summary>
        /// Replaces any existing proxy set with a new one for the current server, binds each proxy
        /// to its path, attaches the change handlers and subscribes the set under the application
        /// prefix.
        /// </summary>
        private void AddBiteParameters()
        {
            try
            {
                if (paramSet == null)
                    paramSet = new ParameterProxySet(paramServer);
                else
                {
                    // The old set is terminated before it is replaced.
                    paramSet.Terminate();
                    paramSet = null;
                    paramSet = new ParameterProxySet(paramServer);
                }
                // Remote paths sit under the selected transceiver. In this branch the system name
                // is set to a fixed value rather than bound to a server parameter.
                if (!locallyActivated)
                {
                    string transceiverPath = EKText.TransceiverMgrString + "/" + Transceiver + "/";

                    paramSet.Add(BITEFirstElementSample.Initialize(transceiverPath + BeamFormer.BITEFirstElementSampleString));
                    paramSet.Add(BITELastElementSample.Initialize(transceiverPath + BeamFormer.BITELastElementSampleString));
                    paramSet.Add(BITEDecimationMethod.Initialize(transceiverPath + BeamFormer.BITEDecimationMethodString));
                    paramSet.Add(BITEDecimationFactor.Initialize(transceiverPath + BeamFormer.BITEDecimationFactorString));
                    paramSet.Add(BITEPort.Initialize(transceiverPath + BeamFormer.BITEPortString));
                    paramSet.Add(SpecialProcessing.Initialize(transceiverPath + BeamFormer.SpecialProcessingString));
                    paramSet.Add(ElementSampleMethod.Initialize(transceiverPath + BeamFormer.BITETypeString));
                    paramSet.Add(ElementNumberX.Initialize(transceiverPath + NTR.WeightSetsX_ElementCountString));
                    paramSet.Add(ElementNumberY.Initialize(transceiverPath + NTR.WeightSetsY_ElementCountString));
                    systemName.SetValue("ME70");
                }
                else
                {
                    // Local paths come from the beamformer and communication-manager roots. Here
                    // the system name is read from the server and the BITE port is not bound.
                    string beamFormerPath = BeamFormer.BeamFormerString + "/";
                    string ntrPath = NTR.NTRCommunicationManagerString + "/";
                    paramSet.Add(BITEFirstElementSample.Initialize(beamFormerPath + BeamFormer.BITEFirstElementSampleString));
                    paramSet.Add(BITELastElementSample.Initialize(beamFormerPath + BeamFormer.BITELastElementSampleString));
                    paramSet.Add(BITEDecimationMethod.Initialize(beamFormerPath + BeamFormer.BITEDecimationMethodString));
                    paramSet.Add(BITEDecimationFactor.Initialize(beamFormerPath + BeamFormer.BITEDecimationFactorString));
                    paramSet.Add(SpecialProcessing.Initialize(beamFormerPath + BeamFormer.SpecialProcessingString));
                    paramSet.Add(ElementSampleMethod.Initialize(beamFormerPath + BeamFormer.BITETypeString));
                    paramSet.Add(ElementNumberX.Initialize(ntrPath + NTR.WeightSetsX_ElementCountString));
                    paramSet.Add(ElementNumberY.Initialize(ntrPath + NTR.WeightSetsY_ElementCountString));
                    paramSet.Add(systemName.Initialize(ntrPath + NTR.SystemNameString));
                }
                BITEFirstElementSample.ValueChangeEvent += new ValueChangeEventHandler(this.BITEFirstElementSampleChanged);
                BITELastElementSample.ValueChangeEvent += new ValueChangeEventHandler(this.BITELastElementSampleChanged);
                BITEDecimationMethod.ValueChangeEvent += new ValueChangeEventHandler(this.BITEDecimationMethodChanged);
                BITEDecimationFactor.ValueChangeEvent += new ValueChangeEventHandler(this.BITEDecimationFactorChanged);
                BITEPort.ValueChangeEvent += new ValueChangeEventHandler(this.BITEPort_ValueChangeEvent);
                SpecialProcessing.ValueChangeEvent += new ValueChangeEventHandler(this.SpecialProcessingChanged);
                ElementSampleMethod.ValueChangeEvent += new ValueChangeEventHandler(this.ElementSampleMethodChanged);
                ElementNumberX.ValueChangeEvent += new ValueChangeEventHandler(this.ElementNumber_ValueChangeEvent);
                ElementNumberY.ValueChangeEvent += new ValueChangeEventHandler(this.ElementNumber_ValueChangeEvent);
                // Subscribes only after all proxies are added, so every proxy is included in the
                // subscription.
                paramSet.Subscribe(this.serverApplicationPrefix);
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BScanElementView Exception in AddBiteParameters" + ex.Message);
            }
        }

        /// <summary>
        /// Passes the server's BITE receive port on to the data-reception object, if there is one.
        /// </summary>
        private void BITEPort_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (communicationObject == null)
                return;
            communicationObject.BITEReceivePort = BITEPort.GetValue();
        }

        /// <summary>
        /// Writes the current processing type and sample method to the server. Unlike the other
        /// writers it does not check IsValid first, and any exception is logged.
        /// </summary>
        private void InitiateBiteParameters()
        {
            try
            {
                SpecialProcessing.Set((object)specialProcessing);
                ElementSampleMethod.Set((object)elementSampleMethod);
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BScanElementView Exception in InitiateBiteParameters" + ex.Message);
            }
        }

        /// <summary>
        /// Derives the sample decimation, the pixel rows per sample and the number of samples per
        /// picture, and sends the start, last sample, decimation factor and method to the server.
        /// In Normal processing it returns before changing anything.
        /// </summary>
        private void CalculateBITEParameters()
        {
            try
            {
                if (specialProcessing == SpecialProcessingType.Normal)
                    return;
                // Defaults used when the height or the sample range is not positive.
                duplicateSamplePixels = 1;
                decimationFactor = 1;
                noOfBitmapSamples = 400;
                if (communicationObject != null)
                    communicationObject.ResetAmplitudeSamplesReception();
                if (pictureBox1.Height > 0 && sampleRange > 0)
                {
                    duplicateSamplePixels = wantedDuplicateSamplePixels;
                    // Example: height 400, range 1000 and 1 row per sample give (int)(2.5+0.5) =
                    // 3, so every third sample is taken.
                    decimationFactor = (int)((double)sampleRange * (double)duplicateSamplePixels / (double)pictureBox1.Height + 0.5);
                    // Example: range 100 and height 400 give (int)0.75 = 0. Decimation becomes 1
                    // and rows per sample 400/100 = 4, so the picture is filled by repeating rows
                    // instead.
                    if (decimationFactor < 1)
                    {
                        decimationFactor = 1;
                        duplicateSamplePixels = pictureBox1.Height / sampleRange;
                    }
                    // Example: height 400 at 4 rows gives 100 samples. At 3 rows it gives
                    // ceil(133.3) = 134.
                    noOfBitmapSamples = (int)Math.Ceiling((double)pictureBox1.Height / (double)duplicateSamplePixels);
                }
                if (BITEFirstElementSample.IsValid())
                    BITEFirstElementSample.Set((object)startSample);
                if (BITEDecimationFactor.IsValid())
                    BITEDecimationFactor.Set((object)decimationFactor);
                // Example: start 100, 400 samples and decimation 3 give 100 + 1200 - 1 = 1299 as
                // the last sample.
                if (BITELastElementSample.IsValid())
                    BITELastElementSample.Set((object)(startSample + noOfBitmapSamples * decimationFactor - 1));
                if (BITEDecimationMethod.IsValid())
                    BITEDecimationMethod.Set((object)decimationMethod);
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BScanElementView Exception in CalculateBITEParameters" + ex.Message);
            }
        }

        /// <summary>
        /// Terminates and drops the proxy set. A second call does nothing.
        /// </summary>
        private void RemoveBiteParameters()
        {
            if (paramSet == null)
                return;
            paramSet.Terminate();
            paramSet = (ParameterProxySet)null;
        }

        /// <summary>
        /// Registers this control with the communication object, which then calls DataReceived.
        /// Nothing happens without a communication object.
        /// </summary>
        private void StartDataSubscription()
        {
            try
            {
                if (communicationObject == null)
                    return;
                communicationObject.Subscribe((IBiteCommunication)this);
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BScanElementView Exception in StartDataSubscription" + ex.Message);
            }
        }

        /// <summary>
        /// Reverses StartDataSubscription. Nothing happens without a communication object.
        /// </summary>
        private void CloseDataSubscription()
        {
            try
            {
                if (communicationObject == null)
                    return;
                communicationObject.Unsubscribe((IBiteCommunication)this);
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BScanElementView Exception in CloseDataSubscription" + ex.Message);
            }
        }

        public void BITEFirstElementSampleChanged(object sender, ValueChangeEventArgs args)
        {
            ChangeType changeType = args.changeType;
        }

        public void BITELastElementSampleChanged(object sender, ValueChangeEventArgs args)
        {
            ChangeType changeType = args.changeType;
        }

        public void BITEDecimationMethodChanged(object sender, ValueChangeEventArgs args)
        {
            ChangeType changeType = args.changeType;
        }

        public void BITEDecimationFactorChanged(object sender, ValueChangeEventArgs args)
        {
            ChangeType changeType = args.changeType;
        }

        public void SpecialProcessingChanged(object sender, ValueChangeEventArgs args)
        {
            ChangeType changeType = args.changeType;
        }

        public void ElementSampleMethodChanged(object sender, ValueChangeEventArgs args)
        {
            ChangeType changeType = args.changeType;
        }

        /// <summary>
        /// Recomputes the element layout from the X and Y element counts and resizes the stored
        /// array to match. Delete notifications are ignored.
        /// </summary>
        private void ElementNumber_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Delete)
                return;
            tdElementVertical = ElementNumberX.GetValue();
            // Example: X = 20 and Y = 40 give 800 elements, with 20 used as the divisor in
            // CardNumber.
            NoOfTdElements = tdElementVertical * ElementNumberY.GetValue();
            if (sampleArray != null)
                sampleArray.NumberOfElements = NoOfTdElements;
            // The relayout is posted with BeginInvoke so that OnSize runs on the control's UI
            // thread.
            this.BeginInvoke((Delegate)new SizeDelegate(this.OnSize), new object[2] { (object)sender, (object)args });
        }

        /// <summary>
        /// Starts data reception first and then the parameter subscriptions.
        /// </summary>
        public void Start()
        {
            StartDataSubscription();
            StartSubscription();
        }

        public void LoadConfiguration(object pUnkConfigManager)
        {
        }

        /// <summary>
        /// Locates the parameter server and, when the active data source is a remote application,
        /// takes its unique name as the path prefix. It then gets the data-reception object from
        /// the top level under "CommunicationObject". A null context, a missing top level or a
        /// missing object simply leaves fields unset.
        /// </summary>
        public void AcquireServices(object pUnkRunContext)
        {
            try
            {
                if (pUnkRunContext != null)
                {
                    ServiceLocator serviceLocator = new ServiceLocator(pUnkRunContext);
                    paramServer = serviceLocator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
                    IDataSourceManager dataSourceManager = ServiceLocator.LocateService<IDataSourceManager>(pUnkRunContext);
                    if (dataSourceManager != null)
                    {
                        // Only a remote application replaces the default "Local" prefix.
                        if (dataSourceManager.ActiveDataSource is IRemoteApplication remoteApplication)
                        {
                            serverApplicationPrefix = remoteApplication.UniqueName;
                        }
                    }
                }
                if (topLevelManager == null)
                    return;
                topLevelManager.GetInfo("CommunicationObject", out object Info);
                if (Info == null)
                    return;
                // A direct cast, so an object of another type throws and is logged by the catch.
                ElementDataReception elementDataReception = (ElementDataReception)Info;
                communicationObject = elementDataReception;
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BScanElementView Exception in AcquireServices" + ex.Message);
            }
        }

        public void ReleaseServices()
        {
        }

        /// <summary>
        /// Switches processing back to Normal and tells the server, then closes both subscriptions
        /// and drops the proxies. After this, DataReceived clears any stored data instead of adding
        /// to it.
        /// </summary>
        public void Stop()
        {
            specialProcessing = SpecialProcessingType.Normal;
            bITEMode = BITEModeType.None;
            if (SpecialProcessing.IsValid())
                SpecialProcessing.Set(specialProcessing);
            CloseSubscription();
            CloseDataSubscription();
            RemoveBiteParameters();
        }

        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
        }

        /// <summary>
        /// Handles changes to the transceiver list only. It picks the first reported name from the
        /// recognised set that either matches the preference or, with no preference, comes first. A
        /// match rebinds and initialises the parameters for that transceiver. No match logs a
        /// message and drops the parameters.
        /// </summary>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            // Notifications from other subscriptions are ignored.
            if (lCookie != SubscribeTransceiverCookie)
                return;
            // The value is cast directly to a string array, so any other type throws.
            string[] strArray = (string[])vPar;
            bool flag = false;
            for (int index = 0; index < strArray.Length; ++index)
            {
                if (strArray[index] == "MBESTransceiver" ||
                    strArray[index] == "SMSTransceiver" ||
                    strArray[index] == "SHH" ||
                    strArray[index] == "SHV" ||
                    strArray[index] == "SN_TS_H" ||
                    strArray[index] == "STTBH")
                {
                    // With no preference, the first recognised name in list order wins.
                    if (string.IsNullOrEmpty(this.PreferredTransceiver))
                    {
                        flag = true;
                        this.Transceiver = strArray[index];
                        break;
                    }
                    else if (PreferredTransceiver == strArray[index] ||
                        (PreferredTransceiver == "SHV"  && strArray[index] == "SN_TS_H") ||
                        (PreferredTransceiver == "SN90" && strArray[index] == "SN_TS_H") ||
                        (PreferredTransceiver == "SS2030" && strArray[index] == "STTBH")
                        )
                    {
                        // A match is either an exact name or one of the listed pairs of preferred
                        // name and reported name.
                        flag = true;
                        this.Transceiver = strArray[index];
                        break;
                    }

                }
            }
            if (flag)
            {
                AddBiteParameters();
                InitiateBiteParameters();

            }
            else
            {
                MsgLog.LogDebugMessage("TDElementInfo::NotifyValueChanged. NOT found transcever!!!");
                RemoveBiteParameters();
            }
        }

        /// <summary>
        /// Stores incoming amplitude data while BITE processing is active. In Normal processing it
        /// drops any stored data instead. It does not invalidate, so the cleared state shows at the
        /// next paint.
        /// </summary>
        public void DataReceived(object DataSource)
        {
            if (specialProcessing == SpecialProcessingType.Normal)
            {
                if (sampleArray == null)
                    return;
                sampleArray = (ElementAmplitudeData)null;
            }
            else
            {
                // Anything other than amplitude data is ignored.
                if (!(DataSource is ElementAmplitudeData))
                    return;
                ElementAmplitudeData o = DataSource as ElementAmplitudeData;
                if (o == null)
                    return;
                AddSamplesToArray((object)o);
            }
        }

        #region IObjectInfo Members
        /// <summary>
        /// Fixed object information: no sub-objects, owner, class id or meta object. Only
        /// description, ID and name can be stored.
        /// </summary>
        public void EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        public object Owner
        {
            get { return null; }
        }

        public string CLSID
        {
            get { return null; }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public int ID
        {
            get
            {
                return iD;
            }
            set
            {
                iD = value;
            }
        }

        public object MetaObject
        {
            get { return null; }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public int SubObjectsCount
        {
            get { return 0; }
        }
        #endregion

        /// <summary>
        /// Maps the mouse position to an element and a sample and shows the element, card, absolute
        /// sample number and value, with dB for positive values. Positions outside the data show
        /// "&lt;Empty&gt;".
        /// </summary>
        private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (sampleArray == null)
            {
                return;
            }
            // Integer division by the element pixel width gives the column group, which
            // ElementNumber then maps through the scroll offset.
            var elementNo = ElementNumber(e.X / duplicateElementPixels);
            // The y axis is flipped as in the bitmap. Example: height 400, 2 rows per sample and Y
            // 399 give (400-399-1)/2 = 0, the bottom sample.
            int sampNo = (pictureBox1.Height - e.Y - 1) / duplicateSamplePixels;
            if (sampNo >= 0 && sampNo < sampleArray.NoOfSamples && elementNo >= 0 && elementNo < sampleArray.NumberOfElements)
            {
                float sampleValue = sampleArray.f[elementNo, sampNo];
                // Converts the index back to the absolute sample number. Example: first sample
                // 100, index 5 and decimation 3 give 115.
                var sampleNo = sampleArray.FirstElementSample + sampNo * sampleArray.DecimationFactor;
                int cardNumber = CardNumber(elementNo);
                toolTip1.SetToolTip(pictureBox1,
                    "Element:" + elementNo.ToString() + " Card:" + cardNumber.ToString() + " Sample:" + sampleNo.ToString() + " Value:" + sampleValue.ToString() +
                    (sampleValue > 0.0 ? " (" + Double2LevelConverter.dB(sampleValue).ToString("f2") + " dB)" : ""));
            }
            else
            {
                toolTip1.SetToolTip(pictureBox1, "<Empty>");
            }
        }

        /// <summary>
        /// Computes a card number from the element index with a formula chosen by the system name
        /// and element layout. tdElementVertical is the group size.
        /// </summary>
        private int CardNumber(int element)
        {
            int mod = tdElementVertical;
            if (systemName.GetValue() == "SP90")
            {
                // Counts from the last element in blocks of four groups. Example: 800 elements
                // with a group size of 20 give (800-0-1)/80 = 9 for element 0.
                return (NoOfTdElements - element - 1) / (4 * mod);
            }
            else if (systemName.GetValue() == "SH90")
            {
                // With 32 elements every element is on card 0.
                if (NoOfTdElements == 32)
                    return 0;
                // Example: element 0 gives ((11-0)%8)*2 + 0 = 6, element 30 gives 7 and element 60
                // gives ((11-1)%8)*2 = 4.
                return ((11 - element / 60) % 8) * 2 + (element / 30) % 2;
            }
            else if (systemName.GetValue() == "ME70" && mod == 16)
            {
                // With a group size of 16, each pair of positions within a group shares a card,
                // counted down from 7. Example: element 5 gives 7 - 2 = 5.
                return (7 - ((element % mod) / 2));
            }
            else if (systemName.GetValue() == "ME70" && NoOfTdElements == 384)
            {
                // With 384 elements, cards are blocks of 32 counted from the end. Element 0 is on
                // card 11 and element 383 on card 0.
                return (NoOfTdElements - element - 1) / 32;
            }
            else
            {
                // The division runs left to right. Example: group size 20 and element 165 give
                // ((165/20)/8*20)/4 = 5, plus (165%20)/4 = 1, so card 6.
                int card = (element / mod) / 8 * mod / 4;
                card += (element % mod) / 4;
                return card;
            }
        }

        /// <summary>
        /// Turns a column index counted from the left edge into an element number by adding the
        /// scroll offset. For one system name the columns are reordered in groups of 60.
        /// </summary>
        private int ElementNumber(int elementH)
        {
            if (systemName.GetValue() == "SH90")
            {
                int groupStart = 0;
                if (NoOfTdElements == 480)
                    groupStart = (7 - ((firstElementShown + elementH) / 60 + 4) % 8) * 60;
                int elementNumber = groupStart + (firstElementShown + elementH) % 60;
                return elementNumber;
            }
            return firstElementShown + elementH;
        }

        /// <summary>
        /// Matches OnSize's signature so that ElementNumber_ValueChangeEvent can post OnSize
        /// through BeginInvoke.
        /// </summary>
        public delegate void SizeDelegate(object sender, EventArgs e);
    }
}
