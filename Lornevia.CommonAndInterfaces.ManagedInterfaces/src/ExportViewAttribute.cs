/*
 * MEF export attribute, allowed once per class, that exports under the IViewMetadata contract type
 * and publishes Name as export metadata.
 */
using System;
using System.ComponentModel.Composition;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class ExportViewAttribute : ExportAttribute
	{
		private string _name;

		public ExportViewAttribute(string name)
			: base(typeof(IViewMetadata))
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}
	}
}
