using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Works through COM; the out struct returns the license information.
    /// </summary>
    [ComVisible(true),
    Guid("30789BF3-01D9-4030-9DF6-5AA0C2CD6EF1"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISilence
    {
        /// <description>
        /// Function: 
        /// 
        /// Performs initialization of License checking mechanism. 
        /// This process must return the information about timelimit, either it has
        /// not been reached or it is in grace period, by specifying cExpires parameter.
        /// 
        /// Returns: 
        /// 
        /// true  - operation succeeds or license information can not be read 
        ///         (in this case specified licence type - LICENSE_APPLICATION_TIMELIMIT, 
        ///          grace period time - 24 hours )
        /// false - operation fails, application should be closed
        /// 
        /// When License structure is:
        /// 
        /// License type  - LICENSE_APPLICATION_TIMELIMIT or LICENSE_EXPIRED_TIMELIMIT
        ///                 cExpires contains required information. Such meanings (not application termination)
        ///                 are defined for cExpires because it seems Silence still not supports those 
        ///                 limits in their current versions.
        /// 
        /// License type  - LICENSE_STATION_LIMIT
        ///                 cExpires contains information no timelimits.
        /// 
        /// License type  - LICENSE_TIMELIMITED_EXPIRED - application termination
        /// 
        /// </description>
        ///
        bool GetSilence(string sLicense, out StructSilence sl);

        ///<description>
        /// Function: 
        /// 
        /// Performs input string removing of _SILENCE markers defined in silencer.ini ([SILENCE_TOKENS]).
        /// 
        /// Such function removes everything within markers . e.g.
        /// 
        /// Input :   "Some string is here [_SILENCE][Device][hasp]1.1.2.0[/hasp][/Device][/_SILENCE] and here"
        /// Output:   "Some string is here  and here"
        /// </description>
        void DeSilence(string input, out string output);

        ///<description>
        /// Function: 
        /// 
        /// Performs input string protecting of _SILENCE markers defined in silencer.ini ([PUT_THIS_TEXT])
        /// 
        /// Such function removes everything within markers . e.g.
        ///   "Currency settings for this system is not supported" 
        /// when input is
        ///   SLN_INITIALIZE_FAILED
        /// </description>
        void Silence(string input, out string output);

    }
}
