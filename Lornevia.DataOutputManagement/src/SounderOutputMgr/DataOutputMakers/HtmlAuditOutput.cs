using System;
using System.IO;
using System.Web;
using System.Web.UI;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using LanguageTexts = Lornevia.LanguageManagement.LanguageTexts;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
	/// <summary>
	/// HTML form of AuditOutput. It overrides the base Generate methods, and the public Write
	/// helpers take the writer as a parameter so that one Generate call can chain several of them
	/// onto the same buffer.
	/// </summary>
	internal class HtmlAuditOutput : AuditOutput
    {
        /// <summary>
        /// Stylesheet placed in the header's style element. Its id selectors header, navigation,
        /// section and footer match the Id attributes set below. The navigation and section blocks
        /// float left at 100px and 350px wide, and the footer's clear: both drops it below both
        /// floats. Rows get a white background but cells get none, so the grey bgcolor on a changed
        /// cell still shows.
        /// </summary>
        private static string _css = @"#header {
				background-color: black;
				color: white;
				text-align: center;
				padding: 5px;
			}			
			#navigation {
				line-height: 30px;
				background-color: white;
				width: 100px;
				float: left;
				padding: 5px; 
			}			
			#section {
				width: 350px;
				float: left;
				padding: 10px; 
				background-color: white;
			}			
			#footer {
				background-color: black;
				color: white;
				clear: both;
				text-align: center;
				padding: 5px; 
			}			
			table {
				border-collapse: separate;
				border: 1px solid black;
                border-spacing: 2px 2px;
			}			
            table th {
                font-size: 1.1em;
                text-align: left;
                padding-top: 5px;
                padding-bottom: 4px;
                background-color: dimgray;
                color: white;
				} 
            table tr {
                color: black;
                background-color: white;
                text-align: left;
			}
			table td {
                font-size: 1em;
                border: 1px solid black;
                padding: 3px 7px 2px 7px;
                text-align: left;
			}";

		#region Public methods

		/// <summary>
		/// The type name and the file extension both come from the same enum member's ToString, so
		/// each holds the member name HTML in that exact casing.
		/// </summary>
		public HtmlAuditOutput()
		{
			OutputTypeName = EnumAuditOutputType.HTML.ToString();
			FileExtension = EnumAuditOutputType.HTML.ToString();
		}

		/// <summary>
		/// Returns the top of the page: the meta and style elements, then the black header bar
		/// titled with the localized audit text and the empty navigation column. No html, head or
		/// body element is written here.
		/// </summary>
		public override string GenerateOutputReportHeader()
		{
			// A new StringWriter per call keeps each fragment separate; once the writer calls are
			// done, its contents are the return value.
			var textWriter = new StringWriter();
			var htmlWriter = new HtmlTextWriter(textWriter);

			WriteOutputReportHead(htmlWriter, _css);
			WriteOutputReportBodyTop(htmlWriter, LanguageTexts.Properties.Resources.AuditString);

			return textWriter.ToString();
		}

		public override string GenerateOutputReportFooter()
		{
			var textWriter = new StringWriter();
			var htmlWriter = new HtmlTextWriter(textWriter);

			WriteOutputReportBodyFooter(htmlWriter, LanguageTexts.Properties.Resources.CopyrightLormemex);

			return textWriter.ToString();
		}

		/// <summary>
		/// Renders one channel snapshot. The argument is cast with as, so null or any other
		/// EventArgs type skips the block and returns an empty string instead of throwing.
		/// </summary>
		public override string GenerateOutputReportChannel(EventArgs parameters)
		{
			var textWriter = new StringWriter();
			var field = parameters as ChannelParameterEventArgs;
			if (field != null)
			{
				var htmlWriter = new HtmlTextWriter(textWriter);
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

				// The time text joins the long date and long time forms with a space. Both are
				// formatted by the current culture, so the same timestamp reads differently under
				// different regional settings.
				WriteOutputReportBodyChannel(htmlWriter, field.Description, (field.Timestamp.ToLongDateString() + " " + field.Timestamp.ToLongTimeString()), field.PlayState);
				WriteOutputReportBodyChannelTable(htmlWriter, field);

				// Closes the div opened above. HtmlTextWriter keeps a tag stack, so each
				// RenderEndTag closes the most recently opened tag.
				htmlWriter.RenderEndTag();
			}
			return textWriter.ToString();
		}

		/// <summary>
		/// Same shape as the channel method: cast, then a div with heading, time line and sensor
		/// table, or an empty string when the argument is not SensorParameterEventArgs.
		/// </summary>
		public override string GenerateOutputReportSensor(EventArgs parameters)
		{
			var textWriter = new StringWriter();
			var field = parameters as SensorParameterEventArgs;
			if (field != null)
			{
				var htmlWriter = new HtmlTextWriter(textWriter);
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

				WriteOutputReportBodySensor(htmlWriter, field.Description, (field.Timestamp.ToLongDateString() + " " + field.Timestamp.ToLongTimeString()), field.PlayState);
				WriteOutputReportBodySensorTable(htmlWriter, field);

				htmlWriter.RenderEndTag();
			}
			return textWriter.ToString();
		}

		/// <summary>
		/// Same shape again for transducers; a null or mismatched argument gives an empty string.
		/// </summary>
		public override string GenerateOutputReportTransducer(EventArgs parameters)
		{
			var textWriter = new StringWriter();
			var field = parameters as TransducerParameterEventArgs;
			if (field != null)
			{
				var htmlWriter = new HtmlTextWriter(textWriter);
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                WriteOutputReportBodyTransducer(htmlWriter, field.Description, (field.Timestamp.ToLongDateString() + " " + field.Timestamp.ToLongTimeString()), field.PlayState);
                WriteOutputReportBodyTransducerTable(htmlWriter, field);

				htmlWriter.RenderEndTag();
			}
			return textWriter.ToString();
		}

		/// <summary>
		/// Writes only an H2 section title with the localized installation text; it takes no data
		/// and writes no table.
		/// </summary>
		public override string GenerateOutputReportInstallation()
		{
			var textWriter = new StringWriter();
			var htmlWriter = new HtmlTextWriter(textWriter);

			htmlWriter.RenderBeginTag(HtmlTextWriterTag.H2);
			htmlWriter.Write(LanguageTexts.Properties.Resources.Installation_Generic);
			htmlWriter.RenderEndTag();

			return textWriter.ToString();
		}

		/// <summary>
		/// Environment version of the channel method, with the same empty-string result for a null
		/// or mismatched argument.
		/// </summary>
		public override string GenerateOutputReportEnvironment(EventArgs parameters)
		{
			var textWriter = new StringWriter();
			var field = parameters as EnvironmentParameterEventArgs;
			if (field != null)
			{
				var htmlWriter = new HtmlTextWriter(textWriter);
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

				WriteOutputReportBodyEnvironment(htmlWriter, field.Description, (field.Timestamp.ToLongDateString() + " " + field.Timestamp.ToLongTimeString()), field.PlayState);
				WriteOutputReportBodyEnvironmentTable(htmlWriter, field);

				htmlWriter.RenderEndTag();
			}
			return textWriter.ToString();
		}

		/// <summary>
		/// Writes the group string as it stands inside an H2 section title; an empty or null string
		/// gives an empty heading.
		/// </summary>
		public override string GenerateOutputReportUpdate(string group)
		{
			var textWriter = new StringWriter();
			var htmlWriter = new HtmlTextWriter(textWriter);

			htmlWriter.RenderBeginTag(HtmlTextWriterTag.H2);
			htmlWriter.Write(group);
			htmlWriter.RenderEndTag();

			return textWriter.ToString();
		}

		/// <summary>
		/// Writes two meta elements with empty content values, then a style element of type
		/// text/css holding the css argument. Each AddAttribute queues an attribute that the next
		/// RenderBeginTag attaches and then clears, which is why every attribute is set just before
		/// its tag.
		/// </summary>
		public void WriteOutputReportHead(HtmlTextWriter htmlWriter, string css)
		{
			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Name, "description");
			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Content, "");
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Meta);
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Name, "keywords");
			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Content, "");
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Meta);
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Type, "text/css");
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Style);
			htmlWriter.Write(css);
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Writes the header bar and the navigation column. The last AddAttribute only queues
		/// id=section. It writes no markup by itself and is attached to whichever tag is next begun
		/// on this same writer.
		/// </summary>
		public void WriteOutputReportBodyTop(HtmlTextWriter htmlWriter, string title)
		{
			WriteOutputReportBodyHeader(htmlWriter, title);
			WriteOutputReportBodyNavigation(htmlWriter);

			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Id, "section");
		}

		/// <summary>
		/// Header block: a div with id header wrapping an H1 that holds the title. The title is not
		/// checked, so an empty one leaves an empty H1.
		/// </summary>
		public void WriteOutputReportBodyHeader(HtmlTextWriter htmlWriter, string title)
		{
			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Id, "header");
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

			htmlWriter.RenderBeginTag(HtmlTextWriterTag.H1);
			htmlWriter.Write(title);
			htmlWriter.RenderEndTag();

			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// An empty div whose id gives it the floated 100px navigation column from the stylesheet.
		/// </summary>
		public void WriteOutputReportBodyNavigation(HtmlTextWriter htmlWriter)
		{
			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Id, "navigation");
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// The br adds space above the footer. The footer div's id gives it the black bar style,
		/// and clear: both places it under the floated columns.
		/// </summary>
		public void WriteOutputReportBodyFooter(HtmlTextWriter htmlWriter, string copyright)
		{
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Br);
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Id, "footer");
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
			htmlWriter.Write(copyright);
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Writes the description as an H3 only when it is non-empty, then a paragraph that always
		/// opens even when date and play state are both empty. Example: date-time text D with play
		/// state "Paused" gives "D (Paused)"; with no date it gives " (Paused)", leading space
		/// included.
		/// </summary>
		public void WriteOutputReportBodyChannel(HtmlTextWriter htmlWriter, string description, string dateTime, string playState)
		{
			if (!string.IsNullOrEmpty(description))
			{
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.H3);
				htmlWriter.Write(description);
				htmlWriter.RenderEndTag();
			}

			htmlWriter.RenderBeginTag(HtmlTextWriterTag.P);
			if (!string.IsNullOrEmpty(dateTime))
			{
				htmlWriter.Write(dateTime);
			}
			if (!string.IsNullOrEmpty(playState))
			{
				htmlWriter.Write(" (" + playState + ")");
			}
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Builds one table. It writes a heading cell for each entry in ChannelParameters whose
		/// Enable is 1, in list order, then the data rows. The data rows pick entries 0 to 7 by
		/// index, so headings and cells line up only when the list order matches the order of the
		/// cell calls.
		/// </summary>
		public void WriteOutputReportBodyChannelTable(HtmlTextWriter htmlWriter, ChannelParameterEventArgs parameters)
		{
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
			foreach (var channelParameter in AuditOutputConfiguration.ChannelParameters)
			{
				WriteOutputReportBodyTableHeading(htmlWriter, channelParameter.Localisation, channelParameter.Enable);
			}
			WriteOutputReportBodyChannelTableData(htmlWriter, parameters);
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Writes one row per channel with eight cells in a fixed order. Each cell appears only
		/// when its matching configuration entry is enabled, and it is shaded when its Changed flag
		/// is set. ChannelParameters needs at least eight entries and Channels must be non-null, or
		/// this throws. Example: with entry 2 disabled, each row has seven cells and the table has
		/// seven headings.
		/// </summary>
		public void WriteOutputReportBodyChannelTableData(HtmlTextWriter htmlWriter, ChannelParameterEventArgs parameters)
		{
			if (parameters.Channels.Count > 0)
			{
				foreach (var channel in parameters.Channels)
				{
					htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
					WriteOutputReportBodyTableDataRow(htmlWriter, channel.ChannelName, channel.ChannelNameChanged, AuditOutputConfiguration.ChannelParameters[0].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, channel.TransducerDepthValue, channel.TransducerDepthValueChanged, AuditOutputConfiguration.ChannelParameters[1].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, channel.TransmitPowerValue, channel.TransmitPowerValueChanged, AuditOutputConfiguration.ChannelParameters[2].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, channel.PulseLengthValue, channel.PulseLengthValueChanged, AuditOutputConfiguration.ChannelParameters[3].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, channel.BottomDetectorUpperValue, channel.BottomDetectorUpperValueChanged, AuditOutputConfiguration.ChannelParameters[4].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, channel.BottomDetectorLowerValue, channel.BottomDetectorLowerValueChanged, AuditOutputConfiguration.ChannelParameters[5].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, channel.RangeValue, channel.RangeValueChanged, AuditOutputConfiguration.ChannelParameters[6].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, channel.TvgValue, channel.TvgValueChanged, AuditOutputConfiguration.ChannelParameters[7].Enable);
					htmlWriter.RenderEndTag();
				}
			}
			else
			{
                // With no channels, a single placeholder row is written. Every enabled column gets
                // the localized empty text and none is shaded, so the table still shows its column
                // layout.
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.ChannelParameters[0].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.ChannelParameters[1].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.ChannelParameters[2].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.ChannelParameters[3].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.ChannelParameters[4].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.ChannelParameters[5].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.ChannelParameters[6].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.ChannelParameters[7].Enable);
                htmlWriter.RenderEndTag();
			}
		}

        /// <summary>
        /// Same logic as the channel heading writer: an optional H3, then a paragraph with the time
        /// text and the play state in parentheses.
        /// </summary>
        public void WriteOutputReportBodySensor(HtmlTextWriter htmlWriter, string description, string dateTime, string playState)
		{
			if (!string.IsNullOrEmpty(description))
			{
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.H3);
				htmlWriter.Write(description);
				htmlWriter.RenderEndTag();
			}

			htmlWriter.RenderBeginTag(HtmlTextWriterTag.P);
			if (!string.IsNullOrEmpty(dateTime))
			{
				htmlWriter.Write(dateTime);
			}
			if (!string.IsNullOrEmpty(playState))
			{
				htmlWriter.Write(" (" + playState + ")");
			}
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Headings come from SensorParameters in list order, again only for entries whose Enable
		/// is 1.
		/// </summary>
		public void WriteOutputReportBodySensorTable(HtmlTextWriter htmlWriter, SensorParameterEventArgs parameters)
		{
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
			foreach (var sensorParameter in AuditOutputConfiguration.SensorParameters)
			{
				WriteOutputReportBodyTableHeading(htmlWriter, sensorParameter.Localisation, sensorParameter.Enable);
			}
			WriteOutputReportBodySensorTableData(htmlWriter, parameters);
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Six cells per sensor, read from SensorParameters entries 0 to 5 by index. Fewer than six
		/// entries or a null Sensors list makes this throw.
		/// </summary>
		public void WriteOutputReportBodySensorTableData(HtmlTextWriter htmlWriter, SensorParameterEventArgs parameters)
		{
			if (parameters.Sensors.Count > 0)
			{
				foreach (var sensor in parameters.Sensors)
				{
					htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
					WriteOutputReportBodyTableDataRow(htmlWriter, sensor.Type, sensor.TypeChanged, AuditOutputConfiguration.SensorParameters[0].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, sensor.Port, sensor.PortChanged, AuditOutputConfiguration.SensorParameters[1].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, sensor.CustomName, sensor.CustomNameChanged, AuditOutputConfiguration.SensorParameters[2].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, sensor.Datagram, sensor.DatagramChanged, AuditOutputConfiguration.SensorParameters[3].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, sensor.Talker, sensor.TalkerChanged, AuditOutputConfiguration.SensorParameters[4].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, sensor.Offset, sensor.OffsetChanged, AuditOutputConfiguration.SensorParameters[5].Enable);
					htmlWriter.RenderEndTag();
				}
			}
			else
			{
                // Placeholder row for an empty sensor list, with one unshaded empty-text cell per
                // enabled column.
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.SensorParameters[0].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.SensorParameters[1].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.SensorParameters[2].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.SensorParameters[3].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.SensorParameters[4].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.SensorParameters[5].Enable);
                htmlWriter.RenderEndTag();
			}
		}

        /// <summary>
        /// Same heading and time-line logic as for channels and sensors.
        /// </summary>
        public void WriteOutputReportBodyTransducer(HtmlTextWriter htmlWriter, string description, string dateTime, string playState)
        {
            if (!string.IsNullOrEmpty(description))
			{
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.H3);
				htmlWriter.Write(description);
				htmlWriter.RenderEndTag();
			}

			htmlWriter.RenderBeginTag(HtmlTextWriterTag.P);
			if (!string.IsNullOrEmpty(dateTime))
			{
				htmlWriter.Write(dateTime);
			}
			if (!string.IsNullOrEmpty(playState))
			{
				htmlWriter.Write(" (" + playState + ")");
			}
			htmlWriter.RenderEndTag();
        }

        /// <summary>
        /// Headings come from TransducerParameters, one for each entry whose Enable equals 1.
        /// </summary>
        public void WriteOutputReportBodyTransducerTable(HtmlTextWriter htmlWriter, TransducerParameterEventArgs parameters)
        {
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
			foreach (var transducerParameter in AuditOutputConfiguration.TransducerParameters)
			{
				WriteOutputReportBodyTableHeading(htmlWriter, transducerParameter.Localisation, transducerParameter.Enable);
			}
			WriteOutputReportBodyTransducerTableData(htmlWriter, parameters);
			htmlWriter.RenderEndTag();
        }

		/// <summary>
		/// Six cells per transducer, using TransducerParameters entries 0 to 5 by index. That list
		/// needs at least six entries, and Transducers must be non-null.
		/// </summary>
		public void WriteOutputReportBodyTransducerTableData(HtmlTextWriter htmlWriter, TransducerParameterEventArgs parameters)
		{
			if (parameters.Transducers.Count > 0)
			{
				foreach (var transducer in parameters.Transducers)
				{
					htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
					WriteOutputReportBodyTableDataRow(htmlWriter, transducer.Model, transducer.ModelChanged, AuditOutputConfiguration.TransducerParameters[0].Enable);
                    WriteOutputReportBodyTableDataRow(htmlWriter, transducer.SerialNumber, transducer.SerialNumberChanged, AuditOutputConfiguration.TransducerParameters[1].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, transducer.CustomName, transducer.CustomNameChanged, AuditOutputConfiguration.TransducerParameters[2].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, transducer.Mounting, transducer.MountingChanged, AuditOutputConfiguration.TransducerParameters[3].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, transducer.Orientation, transducer.OrientationChanged, AuditOutputConfiguration.TransducerParameters[4].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, transducer.Offset, transducer.OffsetChanged, AuditOutputConfiguration.TransducerParameters[5].Enable);
					htmlWriter.RenderEndTag();
				}
			}
			else
			{
                // Placeholder row for an empty transducer list, built the same way as for
                // channels.
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.TransducerParameters[0].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.TransducerParameters[1].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.TransducerParameters[2].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.TransducerParameters[3].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.TransducerParameters[4].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.TransducerParameters[5].Enable);
                htmlWriter.RenderEndTag();
			}
		}

        /// <summary>
        /// Same heading and time-line logic as the other three sections.
        /// </summary>
        public void WriteOutputReportBodyEnvironment(HtmlTextWriter htmlWriter, string description, string dateTime, string playState)
		{
			if (!string.IsNullOrEmpty(description))
			{
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.H3);
				htmlWriter.Write(description);
				htmlWriter.RenderEndTag();
			}

			htmlWriter.RenderBeginTag(HtmlTextWriterTag.P);
			if (!string.IsNullOrEmpty(dateTime))
			{
				htmlWriter.Write(dateTime);
			}
			if (!string.IsNullOrEmpty(playState))
			{
				htmlWriter.Write(" (" + playState + ")");
			}
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Headings come from EnvironmentParameters, one for each enabled entry.
		/// </summary>
		public void WriteOutputReportBodyEnvironmentTable(HtmlTextWriter htmlWriter, EnvironmentParameterEventArgs parameters)
		{
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
			foreach (var environmentParameter in AuditOutputConfiguration.EnvironmentParameters)
			{
				WriteOutputReportBodyTableHeading(htmlWriter, environmentParameter.Localisation, environmentParameter.Enable);
			}
			WriteOutputReportBodyEnvironmentTableData(htmlWriter, parameters);
			htmlWriter.RenderEndTag();
		}

		/// <summary>
		/// Three cells per environment record, from EnvironmentParameters entries 0 to 2. Fewer
		/// entries or a null Environments list makes this throw.
		/// </summary>
		public void WriteOutputReportBodyEnvironmentTableData(HtmlTextWriter htmlWriter, EnvironmentParameterEventArgs parameters)
		{
			if (parameters.Environments.Count > 0)
			{
				foreach (var environment in parameters.Environments)
				{
					htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
					WriteOutputReportBodyTableDataRow(htmlWriter, environment.SoundVelocity, environment.SoundVelocityChanged, AuditOutputConfiguration.EnvironmentParameters[0].Enable);
                    WriteOutputReportBodyTableDataRow(htmlWriter, environment.Temperature, environment.TemperatureChanged, AuditOutputConfiguration.EnvironmentParameters[1].Enable);
					WriteOutputReportBodyTableDataRow(htmlWriter, environment.Salinity, environment.SalinityChanged, AuditOutputConfiguration.EnvironmentParameters[2].Enable);
					htmlWriter.RenderEndTag();
				}
			}
			else
			{
                // Placeholder row for an empty environment list, one unshaded empty-text cell per
                // enabled column.
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.EnvironmentParameters[0].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.EnvironmentParameters[1].Enable);
                WriteOutputReportBodyTableDataRow(htmlWriter, LanguageTexts.Properties.Resources.Empty_Generic, false, AuditOutputConfiguration.EnvironmentParameters[2].Enable);
                htmlWriter.RenderEndTag();
			}
		}

		/// <summary>
		/// Enable is compared with exactly 1, so 0 and every other value, 2 or -1 included, hide
		/// the heading.
		/// </summary>
		public void WriteOutputReportBodyTableHeading(HtmlTextWriter htmlWriter, string heading, int enable)
		{
			if (1 == enable)
			{
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.Th);
				htmlWriter.Write(heading);
				htmlWriter.RenderEndTag();
			}
		}

		/// <summary>
		/// Writes one cell, or nothing when enable is not exactly 1. Cells are skipped under the
		/// same rule as their headings, so the columns stay aligned.
		/// </summary>
		public void WriteOutputReportBodyTableDataRow(HtmlTextWriter htmlWriter, object value, bool changed, int enable)
		{
			if (1 == enable)
			{
				if (changed)
				{
					// The grey bgcolor marks a changed value. The attribute is queued here and
					// attached to the td begun next, so it has to come before RenderBeginTag.
					htmlWriter.AddAttribute(HtmlTextWriterAttribute.Bgcolor, "#bfbfbf");
				}
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
				// Write(object) prints the value's ToString text, and a null value leaves the cell
				// empty.
				htmlWriter.Write(value);
				htmlWriter.RenderEndTag();
			}
		}

		#endregion Public methods
    }
}
