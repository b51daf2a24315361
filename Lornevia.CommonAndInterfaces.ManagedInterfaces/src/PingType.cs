/*
 * Named string constants for ping types, held in static fields that are not readonly. The PPT
 * field holds "PP".
 */
using System;
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class PingType
	{
		public PingType()
		{

		}

		public static String Normal = "Normal";
		public static String PVS = "PVS";
		public static String PPT = "PP";
		public static String Horizontal = "Horizontal";
		public static String Vertical = "Vertical";
		public static String Pencil = "Pencil";
	}
}
