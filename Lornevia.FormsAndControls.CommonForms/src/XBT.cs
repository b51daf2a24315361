/*
 * Loads a sound speed profile from a text file in one of three column formats, chosen by file
 * extension, and derives mean sound speed, and where the format carries them, mean temperature and
 * salinity. ReadProfile clears the Has flags and calls ReadFile, which hands off to a per-format
 * reader. Each reader collects numeric rows after a header line and passes depth and speed to
 * ValidProfile, which builds the interleaved profile array; only after that check passes are the
 * means and flags set. Results are read through the properties or through the parameter-provider
 * interface, where SetParameter_r with "ReadFile" starts a load and GetParameter_r returns the
 * mean speed or the profile array.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;

using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.FormsAndControls.CommonForms
{
	/// <summary>
	/// Provides handling of Sound Velocity Profiles.
	/// </summary>
	[ProgId("Lornevia.Commonform.XBT"), Guid("B159760D-B296-456f-98B5-1F3AA7BA9AB4"), ComVisible(true)]
	public class XBT : IParameterProviderDN
	{
		// SVP parameters
		private double meanSoundSpeed;
		private double meanTemperature;
		private double meanSalinity;
		private double[] soundSpeedDepthProfile;
		/// <summary>
		/// ReadProfile clears these flags before each read, and only a reader whose profile passed
		/// ValidProfile sets them. The mean fields and the profile array are not cleared, so they
		/// belong to the last read only while the matching flag is true.
		/// </summary>
		private bool hasProfile,hasSoundSpeed,hasTemperature,hasSalinity;
		private string profileName="";

		#region Constructor
		public XBT()
		{
			FromLan = false;
		}
		#endregion // Constructor

		#region Service functions
		/// <summary>
		/// The extension is compared in lower case, so ".EDF" is handled like ".edf". Any other
		/// extension returns false and leaves every flag cleared.
		/// </summary>
		private bool ReadFile(string filename)
		{
			MsgLog.LogDebugMessage(filename);
			string extension = Path.GetExtension(filename);
			if (extension.ToLower() == ".asvp")
				return ReadFileAML(filename);
			else if (extension.ToLower() == ".edf")
				return ReadFileXBT(filename);
			else if (extension.ToLower() == ".000")
				return ReadFileValeport(filename);
			return false; // Unknown format
		}

		/// <summary>
		/// Lines are ignored until a header line that starts with "Depth" and also names
		/// "Temperature" and "Sound Velocity". Each later line with at least three numbers adds
		/// depth, temperature and speed, and shorter lines are skipped. The salinity search runs on
		/// every line, data lines included, until a value is accepted.
		/// </summary>
		private bool ReadFileXBT(string filename)
		{
			try
			{
				IFormatProvider iFormat = CultureInfo.InvariantCulture;
				bool xbtData = false;
				bool getSalinity = false;
				ArrayList depthList = new ArrayList();
				ArrayList temperatureList = new ArrayList();
				ArrayList soundSpeedList = new ArrayList();
				// This local shadows the field and is copied to it only when both the profile and
				// the salinity are accepted.
				double meanSalinity = 0.0;
				using (StreamReader sr = new StreamReader(filename))
				{
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						if (xbtData == true)
						{
							double[] retval = String2DoubleArray(line);
							if (retval.Length > 2)
							{
								depthList.Add(retval[0]);
								temperatureList.Add(retval[1]);
								soundSpeedList.Add(retval[2]);
							}
						}
						else if (line.StartsWith("Depth") && (line.IndexOf("Temperature") >= 0) && (line.IndexOf("Sound Velocity") >= 0))
						{
							xbtData = true;
						}
						if (getSalinity == false)
						{
							string searchString = "salinity:";
							if (line.IndexOf(searchString) >= 0)
							{
								// The line is split on single spaces, so "salinity:" must be its
								// own token. In "Mean salinity: 35.0" the next token is "35.0". A
								// second space would make the next token empty, double.Parse would
								// throw, and the outer catch would end the whole read with false.
								string[] substrings = line.Split(' ');
								for (int j = 0; j < substrings.Length; j++)
								{
									if (substrings[j] == searchString && (j + 1) < substrings.Length)
									{
										meanSalinity = double.Parse(substrings[j + 1], iFormat);
										// A value outside [0, 100) stops the scan of this line but
										// leaves getSalinity false, so later lines are searched
										// again.
										if (meanSalinity >= 0.0 && meanSalinity < 100)
										{
											getSalinity = true;
											break;
										}
										break;
									}
								}
							}
						}
					}
				}
				if (xbtData == true)
				{
					if (ValidProfile(depthList, soundSpeedList))
					{
						this.meanSoundSpeed = CalculateMeanValue(soundSpeedList);
						// The temperature mean covers every collected row, including rows that
						// ValidProfile dropped from the profile.
						this.meanTemperature = CalculateMeanValue(temperatureList);
						hasProfile = true;
						hasSoundSpeed = true;
						hasTemperature = true;
						if (getSalinity == true)
						{
							this.meanSalinity = meanSalinity;
							hasSalinity = true;
						}
					}
					else
						xbtData = false;
				}

				return xbtData;
			}
			catch (Exception E)
			{
				MsgLog.LogDebugMessage(E.Message);
			}
			return false;
		}
		/// <summary>
		/// A data block starts after a line wrapped in parentheses. Reading stops at end of file or
		/// at the first empty line.
		/// </summary>
		private bool ReadFileAML(string filename)
		{
			try
			{
				bool asvpData = false;
				ArrayList depthList = new ArrayList();
				ArrayList soundSpeedList = new ArrayList();
				using (StreamReader sr = new StreamReader(filename))
				{
					string line;
					while ((line = sr.ReadLine()) != null && line.Length > 0)
					{
						if (asvpData == true)
						{
							double[] retval = String2DoubleArray(line);
							if (retval.Length > 1)
							{
								depthList.Add(retval[0]);
								soundSpeedList.Add(retval[1]);
							}
							else
								asvpData = false;
						}
						else if (line.StartsWith("(") && line.EndsWith(")"))
						{
							asvpData = true;
						}
						// Ignore any other data
					}
				}
				// If data mode was ended by a non-numeric line and not restarted, the collected
				// rows are discarded and the read returns false.
				if (asvpData == true)
				{
					if (ValidProfile(depthList, soundSpeedList))
					{
						this.meanSoundSpeed = CalculateMeanValue(soundSpeedList);
						hasProfile = true;
						hasSoundSpeed = true;
					}
					else
						asvpData = false;
				}
				return asvpData;
			}
			catch (Exception E)
			{
				MsgLog.LogDebugMessage(E.Message);
			}
			return false;
		}
		/// <summary>
		/// Data starts after a line beginning with "Date" that contains "SOUND VELOCITY". Rows need
		/// at least five numbers; columns 2, 3 and 4 are speed, depth and temperature, and columns
		/// 0 and 1 are not used.
		/// </summary>
		private bool ReadFileValeport(string filename)
		{
			try
			{
				bool asvpData = false;
				ArrayList depthList = new ArrayList();
				ArrayList temperatureList = new ArrayList();
				ArrayList soundSpeedList = new ArrayList();
				using (StreamReader sr = new StreamReader(filename))
				{
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						if (asvpData == true)
						{
							double[] retval = String2DoubleArray(line);
							if (retval.Length > 4)
							{
								soundSpeedList.Add(retval[2]);
								depthList.Add(retval[3]);
								temperatureList.Add(retval[4]);
							}
						}
						else if (line.StartsWith("Date") && (line.IndexOf("SOUND VELOCITY") >= 0))
						{
							asvpData = true;
						}
						// Ignore any other data
					}
				}
				if (asvpData == true)
				{
					if (ValidProfile(depthList, soundSpeedList))
					{
						this.meanSoundSpeed = CalculateMeanValue(soundSpeedList);
						this.meanTemperature = CalculateMeanValue(temperatureList);
						hasProfile = true;
						hasSoundSpeed = true;
						hasTemperature = true;
					}
					else
						asvpData = false;
				}

				return asvpData;
			}
			catch (Exception E)
			{
				MsgLog.LogDebugMessage(E.Message);
			}
			return false;
		}
		/// <summary>
		/// Rejects the whole profile if the lists differ in length, are empty, or hold any speed
		/// outside 1400–1700. Points are kept only while depth strictly increases. A point is also
		/// dropped if its depth is outside 0–12000 or its gradient from the last kept point is 100
		/// or more. For example, after 10 m at 1500, a point at 10.5 m with 1560 gives |60 / 0.5| =
		/// 120 and is dropped; prevDepth stays at 10.
		/// </summary>
		private bool ValidProfile(ArrayList depth, ArrayList soundSpeed)
		{
			if (depth.Count != soundSpeed.Count || depth.Count == 0 || soundSpeed.Count == 0)
			{
				return false;
			}
			SortedList profile = new SortedList();
			ArrayList valuesToIgnore = new ArrayList();
			double prevDepth=0;
			double prevValue=0;
			for (int i=0;i<depth.Count;i++)
			{
				// These are unboxing casts, so both lists must hold boxed doubles, which is what
				// the readers add.
				double dep = (double)depth[i];
				double val = (double)soundSpeed[i];
				if (val < 1400 || val > 1700)
				{
					MsgLog.LogMessage("Environment", MsgLog.msgTypeOperationalAlarm,
						"Sound Speed Profile contains invalid value " + val + " m/s at " + dep + " m", 0);
					return false;
				}
				else if (profile.Count == 0 || dep > prevDepth)
				{
					// Because the check is "profile.Count > 0", the gradient is never computed for
					// the first kept point, so there is no division by a zero depth step.
					if (dep < 0 || dep > 12000 || (profile.Count > 0 && Math.Abs((val - prevValue) / (dep - prevDepth)) >= 100.0))
					{
						MsgLog.LogWarningMessage("Sound Speed Profile ignored value " + val + " m/s at " + dep + " m");
						valuesToIgnore.Add(dep);
					}
					else
					{
						// SortedList orders by depth. Because depths are strictly increasing here,
						// Add never meets a duplicate key.
						profile.Add(depth[i], soundSpeed[i]); // To be ok, must have strict increasing order
						prevValue = val;
						prevDepth = dep;
					}
				}
				else
					valuesToIgnore.Add(dep);
			}
			if (profile.Count == 0)
				return false;
			else if (profile.Count == 1) // Single values not allowed
			{
				// Add an extra value few centimeters below
				MsgLog.LogDebugMessage("Sound Speed Profile: Single value at " + profile.GetKey(0) + " m");
				// A lone point is repeated 0.1 m deeper with the same speed; for example, (5,
				// 1480) becomes (5, 1480) and (5.1, 1480).
				profile.Add((double)profile.GetKey(0) + 0.1, (double)profile.GetByIndex(0));
			}
			if (valuesToIgnore.Count > 0)
			{
				string tmp = "";
				foreach (double d in valuesToIgnore)
					tmp += d + ", ";
				MsgLog.LogDebugMessage("Sound Speed Profile ignored " + valuesToIgnore.Count + " values: " + tmp);
			}
			// Create profile array
			soundSpeedDepthProfile = new double[profile.Count * 2];
			// The array interleaves the points as [d0, s0, d1, s1, ...], so its length is twice
			// the number of points.
			for (int i = 0; i < profile.Count; i++)
			{
				soundSpeedDepthProfile[i * 2] = (double)profile.GetKey(i);
				soundSpeedDepthProfile[i * 2 + 1] = (double)profile.GetByIndex(i);
			}
			return true;
		}

		/// <summary>
		/// An empty list gives 0.0 instead of dividing by zero.
		/// </summary>
		private double CalculateMeanValue(ArrayList array)
		{
			if (array.Count <= 0)
				return 0.0;
			double mean = 0.0;
			foreach (double d in array)
				mean += d;
			return mean / array.Count;
		}

		/// <summary>
		/// Tabs become spaces, '/' and ':' are removed, and the line is split on spaces with empty
		/// tokens discarded. Each token is parsed with invariant culture, so the decimal point is
		/// '.'. For example, "12.5\t1490.2" gives [12.5, 1490.2], and "3.0 abc 4" gives [3.0].
		/// </summary>
		private double[] String2DoubleArray(string inputString)
		{
			IFormatProvider iFormat = CultureInfo.InvariantCulture;

			// Remove tab char and replace with space
			char space = ' ';
			char tab = '\t';
			inputString = inputString.Replace(tab, space);

			// Remove '/'
			inputString = inputString.Replace("/", "");
			// Remove ':'
			inputString = inputString.Replace(":", "");

			// Split into array
			string[] split = inputString.Split(space);

			// Remove all 0 length "" which may have been created by the split from multiple whitespaces.
			ArrayList noEmptySpaces = new ArrayList();
			for (int i = 0; i < split.Length; i++)
			{
				if (split[i] != "")
					noEmptySpaces.Add(split[i]);
			}

			double[] tempRetval = new double[noEmptySpaces.Count];

			for (int i = 0; i < noEmptySpaces.Count; i++)
			{
				try
				{
					tempRetval[i] = double.Parse((string)noEmptySpaces[i], iFormat);
				}
				catch (Exception E)
				{
					MsgLog.LogDebugMessage("String2Array: Exception, " + inputString + ", " + E.Message);
					// On the first parse failure, only the values parsed before it are returned.
					Array.Resize(ref tempRetval, i);
					return tempRetval;
				}
			}
			return tempRetval;
		}
		#endregion // Service functions

		/// <summary>
		/// The flags are cleared first, so a missing file or a failed read leaves HasProfile false.
		/// profileName changes only after a successful read.
		/// </summary>
		public bool ReadProfile(string filename)
		{
			hasProfile = false;
			hasSoundSpeed= false;
			hasTemperature = false;
			hasSalinity = false;

			if (File.Exists(filename))
			{
				if (ReadFile(filename))
					profileName = filename;
				else
					return false;
			}
			else
				return false;

			return true;
		}
		public double MeanSoundSpeed
		{
			get { return meanSoundSpeed; }
		}
		public bool HasSoundSpeed
		{
			get { return hasSoundSpeed;}
		}
		public double MeanTemperature
		{
			get { return meanTemperature; }
		}
		public bool HasTemperature
		{
			get { return hasTemperature;}
		}
		public double MeanSalinity
		{
			get { return meanSalinity; }
		}
		public bool HasSalinity
		{
			get { return hasSalinity;}
		}
		public double[] SoundSpeedProfile
		{
			get { return soundSpeedDepthProfile; }
		}
		public bool HasProfile
		{
			get {return this.hasProfile;}
		}
		/// <summary>
		/// Returns the path from the last successful read, or a placeholder while no profile is
		/// flagged.
		/// </summary>
		public string ProfileName
		{
			get 
			{ 
				if (hasProfile)
					return profileName;
				else
					return "--- no Profile ---"; 
			}
		}

		internal bool FromLan
		{
			set;
			get;
		}

		#region IParameterProviderDN members
		public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
		{
			result = 0;
		}

		public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
		{
			result = 0;
		}

		/// <summary>
		/// "MeanSoundSpeed" returns the mean while HasSoundSpeed is true. The name in
		/// EKText.SoundVelocityProfileString returns the field's array object itself while
		/// HasProfile is true. Both set result to 0 on success.
		/// </summary>
		public void GetParameter_r(string parameterName, out object parameterValue, out int result)
		{
			if (parameterName == "MeanSoundSpeed")
			{
				if (HasSoundSpeed)
				{
					parameterValue = this.MeanSoundSpeed;
					result = 0;
					return;
				}
				else
					result = -1;
			}
			if (parameterName == EKText.SoundVelocityProfileString)
			{
				if (HasProfile)
				{
					parameterValue = this.soundSpeedDepthProfile;
					result = 0;
					return;
				}
				else
					result = -1;
			}
			// Reached for unknown names and also for the two known names when their flag is false,
			// so in all of these cases the value is null and the result is -5.
			parameterValue = null;
			result = -5; // Not in use
		}

		public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
		{
			cookie = 0;
			parameterValue = null;
			result = 0;
		}

		public void GetNextParameter_r(out string parameterName, out int result)
		{
			parameterName = null;
			result = 0;
		}

		public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
		{
			result = 0;
		}

		public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
		{
			result = 0;
		}

		public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
		{
			attribute = null;
			result = 0;
		}

		public void GetParameterCount_r(out Int32 count, out Int32 result)
		{
			count = 0;
			result = 0;
		}

		public void EnumParameters_r(out object enumerator, out Int32 result)
		{
			enumerator = null;
			result = 0;
		}

		public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out Int32 result)
		{
			parameterValue = null;
			result = 0;
		}

		public void GetErrorInformation(out string info)
		{
			info = null;
		}

		public void FindParameter_r(string parameterName, out object Parameter, out Int32 result)
		{
			Parameter = null;
			result = 0;
		}

		/// <summary>
		/// Only "ReadFile" does anything. Its value is cast to string as a file path, and a failed
		/// load returns -9. Every other name returns 0 and changes nothing.
		/// </summary>
		public void SetParameter_r(string parameterName, object parameterValue, out int result)
		{
			if (parameterName == "ReadFile")
			{
				bool retval = ReadProfile((string)parameterValue);
				if (!retval)
				{
					result = -9;
					return;
				}
			}
			result = 0;
		}

		public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
		{
			result = 0; // Not sensible, updates happen directly
		}

		public void GetFirstParameter_r(out string parameterName, out int result)
		{
			parameterName = null;
			result = 0;
		}

		#endregion

	}
}
