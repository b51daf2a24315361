/*
 * Combines five MessageViewerViewModel instances, one per StatusMessageType, into a single
 * closeable dialog with tabs and four commands. Each command looks up the viewer chosen by
 * messageTypeIndex (0 error, 1 system alarm, 2 operational alarm, 3 warning, 4 info) and forwards
 * to that viewer's matching command. AcquireServices initializes all five viewers and may pick the
 * starting tab from its first parameter; ReleaseServices unhooks the parameter handlers and
 * terminates the viewers. Two integer parameters, mute-all-sound and no-dialog-popup, are shared
 * by all five and committed as soon as they are set.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls
{
    class StatusMessageViewerViewModel:FormViewModel
    {
        #region Member variables
        /// <summary>
        /// One viewer per message type; each is bound to its type in Initialize and exposed through
        /// a read-only property.
        /// </summary>
        private MessageViewerViewModel errorMessages;
        private MessageViewerViewModel systemAlarmMessages;
        private MessageViewerViewModel operationalAlarmMessages;
        private MessageViewerViewModel warningMessages;
        private MessageViewerViewModel informationMessages;
        private RelayCommand deleteSelectionCommand;
        private RelayCommand deleteAllCommand;
        private RelayCommand ackSelectionCommand;
        private RelayCommand acknowledgeAllCommand;
        // Index of subinterface to show. I.e. error, system alarm, applications alarms, warning, info
        private int messageTypeIndex = 3;
        // Shared among all sub messages
        private IntParameterProxy muteAllMessageSound = new IntParameterProxy();
        /// <summary>
        /// Committed by its property setter right away, as is muteAllMessageSound.
        /// </summary>
        private IntParameterProxy noMessageDialogPopup = new IntParameterProxy();
        #endregion
        
        /// <summary>
        /// Only a Close button is shown: Apply and OK are collapsed and the Cancel button takes the
        /// CloseButton resource text.
        /// </summary>
        public StatusMessageViewerViewModel()
        {
            errorMessages = new MessageViewerViewModel();
            systemAlarmMessages = new MessageViewerViewModel();
            operationalAlarmMessages = new MessageViewerViewModel();
            warningMessages = new MessageViewerViewModel();
            informationMessages = new MessageViewerViewModel();

            ApplyButtonVisibility = System.Windows.Visibility.Collapsed;
            OkButtonVisibility = System.Windows.Visibility.Collapsed;
            CancelButtonName = CommonWpfForms.Properties.Resources.CloseButton;

            HelpId = "Messages";
        }

        /// <summary>
        /// Binds each viewer to its message type through the same service provider; returns true in
        /// every case.
        /// </summary>
        public bool Initialize(IServiceProvider integrator)
        {
            errorMessages.Initialize(integrator, StatusMessageType.Error);            
            systemAlarmMessages.Initialize(integrator, StatusMessageType.SystemAlarm);
            operationalAlarmMessages.Initialize(integrator, StatusMessageType.OperationalAlarm);
            warningMessages.Initialize(integrator, StatusMessageType.Warning);
            informationMessages.Initialize(integrator, StatusMessageType.Info);

            return true;
        }

        /// <summary>
        /// Terminates the five viewers in the same order as Initialize; returns true in every case.
        /// </summary>
        public bool Terminate()
        {
            errorMessages.Terminate();
            systemAlarmMessages.Terminate();
            operationalAlarmMessages.Terminate();
            warningMessages.Terminate();
            informationMessages.Terminate();
            
            return true;
        }

        public MessageViewerViewModel ErrorMessages
        {
            get { return errorMessages; }
        }

        public MessageViewerViewModel SystemAlarmMessages
        {
            get { return systemAlarmMessages; }
        }

        public MessageViewerViewModel OperationalAlarmMessages
        {
            get { return operationalAlarmMessages; }
        }

        public MessageViewerViewModel WarningMessages
        {
            get { return warningMessages; }
        }

        public MessageViewerViewModel InformationMessages
        {
            get { return informationMessages; }
        }

        /// <summary>
        /// Starts at 3, the warnings viewer, and follows the selected tab. AcquireServices writes
        /// the field directly, without this notification, before the base call.
        /// </summary>
        public int MessageTypeIndex
        {
            get { return messageTypeIndex; }
            set
            {
                messageTypeIndex = value;
                Notify("MessageTypeIndex");
            }
        }


        /// <summary>
        /// The setter stores the value, commits the whole ParameterSet at once, then notifies; the
        /// getter reads the current parameter value.
        /// </summary>
        public int MuteAllMessageSound
        {
            get { return muteAllMessageSound.GetValue(); }

            set
            {
                muteAllMessageSound.SetValue(value);
                ParameterSet.AcceptChanges();
                Notify("MuteAllMessageSound");
            }
        }

        /// <summary>
        /// Same write-commit-notify pattern as MuteAllMessageSound.
        /// </summary>
        public int NoMessageDialogPopup
        {
            get { return noMessageDialogPopup.GetValue(); }

            set
            {
                noMessageDialogPopup.SetValue(value);
                ParameterSet.AcceptChanges();
                Notify("NoMessageDialogPopup");
            }
        }

        #region Commands
        #region
        /// <summary>
        /// Created on first read and reused. CanDelete returns true, so the command stays enabled;
        /// when no viewer matches the index, executing it does nothing.
        /// </summary>
        public ICommand DeleteSelectionCommand
        {
            get
            {
                if (deleteSelectionCommand == null)
                {
                    deleteSelectionCommand = new RelayCommand(
                        param => this.Delete(param),
                        param => this.CanDelete()
                    );
                }
                return deleteSelectionCommand;
            }
        }

        /// <summary>
        /// Forwards param unchanged to DeleteSelectionCommand of the viewer for the current tab.
        /// </summary>
        private void Delete(object param)
        {
            MessageViewerViewModel currentMessageViewer = GetCurrentMessageViewer();
            if (currentMessageViewer != null)
            {
                currentMessageViewer.DeleteSelectionCommand.Execute(param);
            }
        }

        private bool CanDelete()
        {
            return true;
        }
        #endregion

        #region
        /// <summary>
        /// Same lazy pattern as DeleteSelectionCommand, forwarding to the current viewer's
        /// DeleteAllCommand.
        /// </summary>
        public ICommand DeleteAllCommand
        {
            get
            {
                if (deleteAllCommand == null)
                {
                    deleteAllCommand = new RelayCommand(
                        param => this.DeleteAll(param),
                        param => this.CanDeleteAll()
                    );
                }
                return deleteAllCommand;
            }
        }

        private void DeleteAll(object param)
        {
            MessageViewerViewModel currentMessageViewer = GetCurrentMessageViewer();
            if (currentMessageViewer != null)
            {
                currentMessageViewer.DeleteAllCommand.Execute(param);
            }
        }
        private bool CanDeleteAll()
        {
            return true;
        }
        #endregion

        #region
        /// <summary>
        /// Forwards to AcknowledgeSelectionCommand of the current viewer and is created once, like
        /// the delete commands.
        /// </summary>
        public ICommand AcknowledgeSelectionCommand
        {
            get
            {
                if (ackSelectionCommand == null)
                {
                    ackSelectionCommand = new RelayCommand(
                        param => this.Acknowledge(param),
                        param => this.CanAcknowledge()
                    );
                }
                return ackSelectionCommand;
            }
        }

        private void Acknowledge(object param)
        {
            MessageViewerViewModel currentMessageViewer = GetCurrentMessageViewer();
            if (currentMessageViewer != null)
            {
                currentMessageViewer.AcknowledgeSelectionCommand.Execute(param);
            }
        }

        private bool CanAcknowledge()
        {
            return true;
        }
        #endregion

        #region
        /// <summary>
        /// Forwards to the current viewer's AcknowledgeAllCommand, created on first read.
        /// </summary>
        public ICommand AcknowledgeAllCommand
        {
            get
            {
                if (acknowledgeAllCommand == null)
                {
                    acknowledgeAllCommand = new RelayCommand(
                        param => this.AcknowledgeAll(param),
                        param => this.CanAcknowledgeAll()
                    );
                }
                return acknowledgeAllCommand;
            }
        }

        private void AcknowledgeAll(object param)
        {
            MessageViewerViewModel currentMessageViewer = GetCurrentMessageViewer();
            if (currentMessageViewer != null)
            {
                currentMessageViewer.AcknowledgeAllCommand.Execute(param);
            }
        }
        private bool CanAcknowledgeAll()
        {
            return true;
        }
        #endregion
        #endregion
        /// <summary>
        /// Both shared parameters are named under StatusMessageLogger/, e.g. "StatusMessageLogger/"
        /// + StsMsgLog.MuteAllMessageSoundString. Their handlers are hooked before ParameterSet
        /// subscribes with ServerApplicationPrefix, and base initialization runs last.
        /// </summary>
        protected override void InitializeParameters()
        {
            var topLevelName = @"StatusMessageLogger/";

            // These two are shared among sub views
            ParameterSet.Add(muteAllMessageSound.Initialize(topLevelName + StsMsgLog.MuteAllMessageSoundString));
            ParameterSet.Add(noMessageDialogPopup.Initialize(topLevelName + StsMsgLog.NoMessageDialogPopupString));

            muteAllMessageSound.ValueChangeEvent += MuteAllMessageSoundValueChanged;
            noMessageDialogPopup.ValueChangeEvent += NoMessageDialogPopupValueChanged;

            ParameterSet.Subscribe(ServerApplicationPrefix);

            base.InitializeParameters();
        }

        /// <summary>
        /// The viewers are initialized before the tab is chosen and before the base call. When
        /// parameters is non-null, its first element is cast to StatusMessageType; a type outside
        /// the five handled keeps the previous index.
        /// </summary>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            Initialize(serviceProvider);
            // set tab based on paramer sent to list messages from a controller

            if (parameters != null)
            {
                StatusMessageType smt = (StatusMessageType)parameters[0];
                
                if (smt == StatusMessageType.Error)
                {
                    messageTypeIndex = 0;
                }
                else if (smt == StatusMessageType.SystemAlarm)
                {
                    messageTypeIndex = 1;
                }
                else if (smt == StatusMessageType.OperationalAlarm)
                {
                    messageTypeIndex = 2;
                }
                else if (smt == StatusMessageType.Warning)
                {
                    messageTypeIndex = 3;
                }
                else if (smt == StatusMessageType.Info)
                {
                    messageTypeIndex = 4;
                }
            }

            base.AcquireServices(serviceProvider, parameters);
        }

        /// <summary>
        /// Unhooks the value-change handlers hooked in InitializeParameters, then terminates the
        /// five viewers.
        /// </summary>
        protected override void ReleaseServices()
        {
            muteAllMessageSound.ValueChangeEvent -= MuteAllMessageSoundValueChanged;
            noMessageDialogPopup.ValueChangeEvent -= NoMessageDialogPopupValueChanged;
            Terminate();
        }

        #region Local methods
        /// <summary>
        /// Maps messageTypeIndex to a viewer; any value outside 0 to 4 yields null, and the command
        /// handlers then do nothing.
        /// </summary>
        private MessageViewerViewModel GetCurrentMessageViewer()
        {
            switch (messageTypeIndex)
            {
                case 0:
                    return errorMessages;
                
                case 1:
                    return systemAlarmMessages;
                
                case 2:
                    return operationalAlarmMessages;
                
                case 3:
                    return warningMessages;
                
                case 4:
                    return informationMessages;
            }
            
            return null;
        }

        /// <summary>
        /// A local change made through the property setter has already notified, so only changes
        /// arriving from elsewhere refresh the binding.
        /// </summary>
        private void NoMessageDialogPopupValueChanged(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange) return;

            Notify("NoMessageDialogPopup");
        }
        
        /// <summary>
        /// Same rule as NoMessageDialogPopupValueChanged, applied to the mute parameter.
        /// </summary>
        private void MuteAllMessageSoundValueChanged(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange) return;

            Notify("MuteAllMessageSound");
        }
    #endregion
    }
}
