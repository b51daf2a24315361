/*
 * Declares two COM interfaces for calling an unmanaged component from .NET: one returns a channel
 * enumerator as a raw IUnknown, the other exposes a channel's long and short identifier strings.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows;
using Utility;
using Microsoft.VisualBasic;
using LANGUAGE_TEXT = LanguageTexts.ENGLISH_Id;
using System.Windows.Threading;


namespace TransceiverManagementLib
{
    [ComImport,
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("5AFCD2E5-0D9D-4583-95F3-23411B218D37"),
    TypeIdentifier()]
    public interface ITransceiverManager
    {
        /// <summary>
        /// The enumerator comes back as an untyped object, so callers have to cast it to whatever
        /// enumeration interface it implements.
        /// </summary>
        void EnumChannels([MarshalAs(UnmanagedType.IUnknown)] out object ppIUnkEnum);
    }

    [
      ComImport,
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
      Guid("EE468A82-0277-4D08-A0D5-780EAB6B4CCA"),
      TypeIdentifier()
    ]
    public interface IChannel
    {
        [DispId(0x60010005)]
        string ChannelIdLong { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x6001000B)]
        string ChannelIdShort { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }



}
