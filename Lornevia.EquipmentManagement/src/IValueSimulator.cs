/*
 * Declares a value simulator that advances on Tick and exposes its current value, rate, quality
 * and unit, plus a Win32 memory-status structure for native calls.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.EquipmentManagement
    {
    public interface IValueSimulator
        {
        void Tick();

        double SensorValue
            {
            get;
            }

        double SensorRate
            {
            get;
            }

        int Quality
            {
            get;
            }

        string Unit
            {
            get;
            }
        }

  /// <summary>
  /// Sequential layout keeps the eight 32-bit fields in their declared order, matching the native
  /// structure field by field.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
  public struct MEMORYSTATUS
    {
    public UInt32 dwLength;
    public UInt32 dwMemoryLoad;
    public UInt32 dwTotalPhys;
    public UInt32 dwAvailPhys;
    public UInt32 dwTotalPageFile;
    public UInt32 dwAvailPageFile;
    public UInt32 dwTotalVirtual;
    public UInt32 dwAvailVirtual;
    };
  }
