/*
 * Lets the user choose a firmware file for a transceiver and programs it on a separate thread.
 * DownloadTransceiverSoftware sets the dialog filter from the transceiver type and passes the
 * transceiver, the path and a progress view model to ProgramTransceiver. When a new version comes
 * back for a transceiver in use, the setup view model saves the configuration.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfForms.TransceiverInstallation.ProgressForm;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class SoftwareDownloader
    {
        private readonly ITransceiverManager3 _transceiverManager;
        /// <summary>
        /// May be null, in which case ProgramTransceiver skips the save.
        /// </summary>
        private readonly TransceiverInstallationSetupViewModel _viewModel;

        public SoftwareDownloader(ITransceiverManager3 transceiverManager, TransceiverInstallationSetupViewModel viewModel)
        {
            _transceiverManager = transceiverManager;
            _viewModel = viewModel;
        }

        public void DownloadTransceiverSoftware(Transceiver selectedTransceiver)
        {
            if (selectedTransceiver == null) return;

            var ofd = new OpenFileDialog
            {
                InitialDirectory = ApplicationProperties.ConfigSettingsRootPath
            };

            // "GPT" must match exactly, while any type containing "WBT" counts and becomes the
            // default name, so type X-WBT suggests X-WBT.fwu. Other types get no filter or default
            // name.
            if (selectedTransceiver.Type == @"GPT")
            {
                ofd.Filter = @"GPT prog hex files (*.hex)|*.hex";
                ofd.FileName = @"GPTProg.hex";
            }
            else if (selectedTransceiver.Type.Contains(@"WBT"))
            {
                ofd.Filter = @"WBT software files (*.fwu)|*.fwu";
                ofd.FileName = selectedTransceiver.Type + @".fwu";
            }

            if (DialogResult.OK == ofd.ShowDialog())
            {
                if (ofd.FileName != null)
                {
                    var progressForm = new ProgressForm();

                    // ProgramTransceiver reads the transceiver at index 0 and the path at index 1,
                    // and passes index 2 to the manager.
                    object[] args = { selectedTransceiver, ofd.FileName, progressForm.ViewModel };

                    // Programming runs off the UI thread so the dialog returns at once. Nothing
                    // waits for the thread, and an exception there is reported to the user.
                    var programmingThread = new Thread(state =>
                    {
                        try
                        {
                            ProgramTransceiver(state);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    });
                    // A new Thread is a foreground thread by default, so the process keeps running
                    // until programming ends.
                    programmingThread.Start(args);
                }
            }
        }

        public void ProgramTransceiver(object state)
        {
            var args = state as object[];
            if (args == null) return;

            var sTransceiver = args[0] as Transceiver;
            var fileName = args[1] as string;
            string softwareVersion = "";
            // The manager fills softwareVersion. If it stays empty, nothing is changed.
            _transceiverManager.ProgramTransceiverFromFile(sTransceiver.Type, sTransceiver.Version,
                sTransceiver.IPAddress, fileName, args[2], ref softwareVersion);
            if (softwareVersion != "")
            {
                if (sTransceiver.SoftwareVersion != softwareVersion)
                {
                    sTransceiver.SoftwareVersion = softwareVersion;
                    // The save runs on the programming thread and only for an available
                    // transceiver with at least one selected transducer.
                    if (sTransceiver.Available && sTransceiver.TransducersSelected > 0)
                    {
                        _viewModel?.SaveConfiguration();
                    }
                }
            }
        }
    }
}
