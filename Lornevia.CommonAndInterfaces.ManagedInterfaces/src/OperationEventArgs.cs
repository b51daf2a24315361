/*
 * Event payload carrying one OperationMode value, fixed at construction.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class OperationEventArgs : EventArgs
	{
		private OperationMode _operationMode;

		public OperationEventArgs(OperationMode operation)
		{
			_operationMode = operation;
		}

		public OperationMode OperationMode
		{
			get { return _operationMode; }
		}
	}
}
