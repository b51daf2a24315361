using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// PingTime is a string form of the ping time, read only; RawTime is the raw value and can be
    /// set.
    /// </summary>
    public interface ISingleTargetData
    {
        /// <summary>
        /// Gets or sets the raw time.
        /// </summary>
        /// <value>The raw time.</value>
        UInt64 RawTime { get; set; }

        /// <summary>
        /// Gets the ping time.
        /// </summary>
        /// <value>The ping time.</value>
        string PingTime { get; }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        /// <value>The number.</value>
        int Number { get; set; }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        /// <value>The range.</value>
        double Range { get; set; }

        /// <summary>
        /// Gets or sets the ts comp.
        /// </summary>
        /// <value>The ts comp.</value>
        double TsComp { get; set; }

        /// <summary>
        /// Gets or sets the ts uncomp.
        /// </summary>
        /// <value>The ts uncomp.</value>
        double TsUncomp { get; set; }

        /// <summary>
        /// Gets or sets the along.
        /// </summary>
        /// <value>The along.</value>
        double Along { get; set; }

        /// <summary>
        /// Gets or sets the athwart.
        /// </summary>
        /// <value>The athwart.</value>
        double Athwart { get; set; }

        /// <summary>
        /// Gets or sets the sa value.
        /// </summary>
        /// <value>The sa value.</value>
        double SaValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is suspended.
        /// </summary>
        /// <value><c>true</c> if this instance is suspended; otherwise, <c>false</c>.</value>
        bool IsSuspended { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [frequency response available].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [frequency response available]; otherwise, <c>false</c>.
        /// </value>
        bool FrequencyResponseAvailable { get; set; }

        /// <summary>
        /// Gets or sets the frequency min.
        /// </summary>
        /// <value>The frequency min.</value>
        float FrequencyMin { get; set; }

        /// <summary>
        /// Gets or sets the frequency max.
        /// </summary>
        /// <value>The frequency max.</value>
        float FrequencyMax { get; set; }

        /// <summary>
        /// Gets or sets the compensated frequency response.
        /// </summary>
        /// <value>The compensated frequency response.</value>
        float[] CompensatedFrequencyResponse { get; set; }

        /// <summary>
        /// Gets or sets the uncompensated frequency response.
        /// </summary>
        /// <value>The uncompensated frequency response.</value>
        float[] UncompensatedFrequencyResponse { get; set; }

        /// <summary>
        /// Gets or sets the within max beam compensation.
        /// </summary>
        /// <value>The within max beam compensation.</value>
        int[] WithinMaxBeamCompensation { get; set; }

        /// <summary>
        /// Gets or sets the calibrate on frequencies.
        /// </summary>
        /// <value>The calibrate on frequencies.</value>
        int[] CalibrateOnFrequencies { get; set; }
    }
}
