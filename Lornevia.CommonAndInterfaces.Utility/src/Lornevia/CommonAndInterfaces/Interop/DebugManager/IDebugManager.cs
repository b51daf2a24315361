using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.DebugManager
{
	// note does not, and shoud not, include the ID-number in the guid !
	#region interface
	[Guid( "34BB9DEE-4BA7-11D2-AC3E-0020AFDE78D0" )]
	
	[ComImportAttribute()]
	public interface IDebugManager {
    /// <summary>
    /// Runtime-provided COM call through dispatch id 1; opens the components dialog.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1)]
		void ShowComponentsDialog();
	}
	#endregion
}
