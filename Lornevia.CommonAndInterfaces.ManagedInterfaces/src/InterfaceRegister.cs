/*
 * COM-visible class with a fixed GUID and ProgId and an empty constructor, giving COM clients a
 * creatable type.
 */
using System;
using Lornevia;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

	[System.Runtime.InteropServices.Guid("7F0F78FF-2587-4b38-AB82-B26A04053248")]
	[System.Runtime.InteropServices.ProgId("Lornevia.ApplicationManagement.InterfaceRegister")]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class InterfaceRegister
	{
		public InterfaceRegister()
		{
		}
	}
}
