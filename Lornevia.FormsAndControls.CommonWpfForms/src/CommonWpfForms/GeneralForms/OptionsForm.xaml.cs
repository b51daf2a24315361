using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Forms;

namespace Lornevia.FormsAndControls.CommonWpfForms.GeneralForms
{
    /// <summary>
    /// Interaction logic for OptionsForm.xaml generic buttons and navigational elements
    /// </summary>
    public partial class OptionsForm
    {
        public OptionsForm()
        {
            // The view model needs the named elements from InitializeComponent, so it must run
            // first.
            InitializeComponent();
            this.ViewModel = new OptionsFormViewModel(new FormService(this));
            this.formBottomLine.Content = this.ViewModel;
        }

        //*************************************************************************
        //*
        //*  Method Name: OnOskClick
        //*
        //*  Description: Click method for opening a On Screen keyboard
        //*
        //*************************************************************************
        #region OnClickOSK

        private void OnOskClick(object sender, RoutedEventArgs e)
        {
            ProcessUtilities.RunApplication(System.Environment.SystemDirectory + "\\osk.exe", "", System.Diagnostics.ProcessWindowStyle.Normal);
        }

        #endregion OnClickOSK

        //*************************************************************************
        //*
        //*  Method Name: OnClosed
        //*
        //*  Description: Event OptionsForm.Closed
        //*
        //*************************************************************************
        #region OnClosed

        protected override void OnClosed(EventArgs e)
        {
            // Closing the form ends the on-screen keyboard so it does not stay open after the
            // dialog.
            Process[] processlist = Process.GetProcesses();

            foreach (Process proc in processlist)
            {
                // Only the first matching process is ended, even if several keyboards are running.
                if (proc.ProcessName == "osk")
                {
                    // A keyboard that exits meanwhile or runs at a higher privilege than this
                    // application makes these calls throw; it is then left as it is.
                    try
                    {
                        if (!proc.HasExited)
                        {
                            // A polite close is tried first, but Kill follows regardless, so the
                            // keyboard is forced down when it may be.
                            proc.CloseMainWindow();
                        }
                        proc.Kill();
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    break;
                }
            }

            base.OnClosed(e);
        }

        #endregion
    }
}
