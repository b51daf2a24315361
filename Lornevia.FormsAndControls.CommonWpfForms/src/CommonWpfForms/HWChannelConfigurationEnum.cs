namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// The hardware channel configurations a channel reports (0: none set).
    /// </summary>
    internal enum HWChannelConfigurationEnum
    {
        VirtualSplit3 = 1,
        NoVirtualSplit3Configuration = 2,
    }
}
