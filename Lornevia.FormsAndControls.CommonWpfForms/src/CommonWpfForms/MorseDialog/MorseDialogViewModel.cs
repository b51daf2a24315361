using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.ComponentModel.Composition;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using RelayCommand = Lornevia.CommonAndInterfaces.ManagedInterfaces.RelayCommand;

namespace Lornevia.FormsAndControls.CommonWpfForms.MorseDialog
{
    /// <summary>
    /// Exported through MEF as a view model. The transmitter is resolved in AcquireServices and
    /// released in ReleaseServices.
    /// </summary>
    [Export(typeof (IViewModel))]
    [ExportViewModel("MorseDialogViewModel")]
    public class MorseDialogViewModel : FormViewModel, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public MorseDialogViewModel()
        {
            HelpId = "MorseDialog";
            // The alphabet must be filled before MessageText is first assigned, because the setter
            // looks up every character in it.
            MorseAlphabet();
            // Each assignment runs the full setter and rebuilds the sentence and tokens. This
            // first value uses only alphabet keys.
            MessageText = "QQQ000";
            // The dialog opens with empty text, so TransmitEnabled is false. Splitting an empty
            // string gives one empty word, so the sentence holds a single word with no symbols.
            MessageText = "";
            ApplyButtonVisibility = Visibility.Collapsed;
            OkButtonVisibility = Visibility.Collapsed;
            //Make sure the cancel button has the correct label
            CancelButtonName = "Close";
            CancelIsEnabled = true;
        }

        #region Public data fields that are relevant to data bindings

        /// <summary>
        /// Cursor
        /// </summary>
        public Cursor Cursor
        {
            get
            {
                return _cursor;
            }
            internal set
            {
                _cursor = value;
                Notify("Cursor"); //See http://msdn.microsoft.com/en-us/library/ms752308%28VS.90%29.aspx and select Example Executive Summary: Custom Binding Sources and Recommended Visual Studio Practices
            }
        }

        /// <summary>
        /// Transmit is enabled given conditions
        /// </summary>
        public bool TransmitEnabled
        {
            get { return _transmitEnabled; }
            set
            {
                _transmitEnabled = value;
                Notify("TransmitEnabled");
            }
        }


        /// <summary>
        /// Transmit Context - depends upon Progress Per Cent
        /// </summary>
        public Visibility TransmitContext
        {
            get { return _transmitContext; }
            set
            {
                _transmitContext = value;
                Notify("TransmitContext");
            }
        }

        /// <summary>
        /// Abort is enabled given conditions
        /// </summary>
        public bool AbortEnabled
        {
            get { return _abortEnabled; }
            set
            {
                _abortEnabled = value;
                Notify("AbortEnabled");
                CancelIsEnabled = !value;
            }
        }

        /// <summary>
        /// Abort context - depends upon Progress Per Cent
        /// </summary>
        public Visibility AbortContext
        {
            get { return _abortContext; }
            set
            {
                _abortContext = value;
                Notify("AbortContext");
            }
        }

        /// <summary>
        /// Input is enabled given conditions
        /// </summary>
        public bool InputEnabled
        {
            get { return _inputEnabled; }
            set
            {
                _inputEnabled = value;
                Notify("InputEnabled");
            }
        }

        /// <summary>
        /// Progress as a percentage of full time for current transmit job
        /// </summary>
        public double ProgressPerCent
        {
            get { return _progressPerCent; }
            set
            {
                _progressPerCent = value;
                Notify("ProgressPerCent");
            }
        }


        /// <summary>
        /// Closing Command
        /// </summary>
        public ICommand ClosingCommand
        {
            // A new RelayCommand is built on every get. The view binds to it and passes the
            // window's CancelEventArgs.
            get { return new RelayCommand<CancelEventArgs>( HandleClosingCommand); }
        }

        /// <summary>
        /// Handle request to close. Handle with MessageBox in case we are transmitting.
        /// </summary>
        /// <param name="args">Incoming close event</param>
        private void HandleClosingCommand(CancelEventArgs args)
        {
            // AbortEnabled is true only while the transmitter reports transmission as disabled,
            // meaning a message is in progress. Otherwise the close goes ahead with no prompt.
            if (AbortEnabled)
            {
                // The main window owns the box when an Application exists. Without one, null is
                // passed as the owner.
                MessageBoxResult result = new MessageBoxForm().Show(Application.Current != null ? Application.Current.MainWindow : null, "Abort transmitting message " + MessageText + "?", "Abort and Close", MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // The transmission is stopped before the window is allowed to close.
                    StopTransmission();
                    // Let it close
                }
                else
                {
                    // Setting Cancel keeps the dialog open and the transmission running.
                    args.Cancel = true;
                }
            }
        }


        /// <summary>
        /// Command for starting MOrse transmission.
        /// Assumes the validation logic will block input of a message that can not be transmitted
        /// </summary>
        public ICommand TransmitCommand
        {
            get { return new RelayCommand(HandleTransmitCommand); }
        }

        /// <summary>
        /// HandleTransmitCommand
        /// Handles the command for starting to transmit the message
        /// </summary>
        private void HandleTransmitCommand(object obj)
        {
            // Request transmitting the current message string
            if (TransmitEnabled)
                _mt.TransmitMorse(_morseSentence);
            else
            {
                // When transmission is not enabled, the command only logs and nothing is sent.
                MsgLog.LogErrorMessage("Received Transmit Morse command when transmission not enabled");
            }
        }


        /// <summary>
        /// Command for Aborting the Transmission. This should only be enabled when transmitting.
        /// </summary>
        public ICommand AbortCommand
        {
            get { return new RelayCommand(HandleAbortCommand); }
        }

        /// <summary>
        /// Handler for Abort Command
        /// </summary>
        private void HandleAbortCommand(object obj)
        {
            // Request while transmitting is in progress, otherwise log an error
            if (AbortEnabled)
            {
                // Stopping runs only while a transmission is active. Otherwise the request is
                // logged and dropped.
                StopTransmission();
            }
            else
            {
                MsgLog.LogErrorMessage("Received Abort Command when not transmitting");
            }
        }

        /// <summary>
        /// StopTransmission
        /// Shared method to control Stop. Sets Cursor to Wait until stopped.
        /// </summary>
        private void StopTransmission()
        {
            // The wait cursor stays up for as long as AbortMorseTransmission blocks. The arrow
            // comes back after the call returns.
            Cursor = Cursors.Wait; // Wait cursor while Morse Transmission stops 
            _mt.AbortMorseTransmission();
            Cursor = Cursors.Arrow; // Restore cursor after stop
        }


        /// <summary>
        /// Read/Write Property Message Text to be coded in morse on the CommandPort
        /// Control Transmit Enabled from here
        /// </summary>
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                // The value must not be null, because Length is read here. An empty string
                // disables Transmit.
                TransmitEnabled = value.Length > 0;
                HandleMessageTextChanged(value);
            }
        }

        /// <summary>
        /// Handle incoming change of MessageText
        /// </summary>
        /// <param name="value">New value</param>
        private void HandleMessageTextChanged(string value)
        {
            // Update this message text
            _messageText = value;
            // Listeners are notified before the tokens are rebuilt. CurrentTokens raises its own
            // notification once the rebuild is done.
            Notify("MessageText");
            // Update AST equivalent with new text      
            List<MorseWordElement> morseWords = new List<MorseWordElement>();
            // Split input message text into separate words.
            string[] wordsArray = _messageText.Split(new[] { ' ' });
            // Consecutive spaces produce empty words, and each becomes a word element with no
            // symbols.
            foreach (string word in wordsArray)
            {
                List<MorseSymbolElement> symbols = new List<MorseSymbolElement>();
                for (int letterIndex = 0; letterIndex < word.Length; letterIndex++)
                {
                    // Every character other than a space must be a key of _morseAlphabet: an
                    // uppercase letter or a digit. Any other character makes the indexer throw
                    // KeyNotFoundException.
                    symbols.Add(_morseAlphabet[word[letterIndex]]);
                }
                var element = new MorseWordElement(symbols);

                morseWords.Add(element);
            }
            // we have all words and symbols, build sentence and get the tokens
            _morseSentence = new MorseSentence(morseWords);

            IList<DisplayToken> tokens = new List<DisplayToken>();

            // Only Dash, Dot and Pause tokens become display tokens. Tokens of any other type are
            // left out of the preview.
            foreach (var token in _morseSentence.GetAllTokens())
            {
                if (token.TokenTypes == MorseTokenTypes.Dash)
                {
                    tokens.Add(new DashToken(token as MorseTokenElement));
                }
                else if (token.TokenTypes == MorseTokenTypes.Dot)
                {
                    tokens.Add(new DotToken(token as MorseTokenElement));
                } 
                else if (token.TokenTypes == MorseTokenTypes.Pause)
                {
                    tokens.Add(new PauseToken(token as MorsePauseElement));
                }
            }

            // A new list replaces the old one, so bindings pick up the change through the property
            // notification.
            CurrentTokens = tokens;
        }



        /// <summary>
        /// CurrentTokens
        /// </summary>
        public IList<DisplayToken> CurrentTokens
        {
            get { return _currentTokens; }
            set
            {
                _currentTokens = value;
                Notify("CurrentTokens");
            }
        }

        #endregion

        #region Protected methods 

        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            _serviceProvider = serviceProvider;

            var mtObj = serviceProvider.GetService(typeof(IMorseTransmitter));
            // A transmitter registered with the service provider is used as is, and this dialog
            // does not start or stop it.
            if (mtObj != null && mtObj is IMorseTransmitter)
            {
                _mt = (IMorseTransmitter)mtObj;
            }
            else 
            {
                 // Without a registered service, the dialog creates its own transmitter and takes
                 // charge of its configuration, services and start.
                 _mt = Instantiator.CreateInstance<IMorseTransmitter>("MorseTxGen.dll","Lornevia.CommunicationServices.MorseTxGen.MorseTxGenerator");

                if (_mt != null && _mt is IComponentRunControl)
                {
                    (_mt as IComponentRunControl).LoadConfiguration(Storage);
                    (_mt as IComponentRunControl).AcquireServices(serviceProvider);
                    (_mt as IComponentRunControl).Start();
                }
            }

            if (_mt != null)
            {
                // The transmitter raises these events, which are handled through DispatchMaybe2 so
                // bound properties change on the workspace dispatcher.
                _mt.MorseTransmissionEnabledChanged += _mt_MorseTransmissionEnabledChanged;
                _mt.MorseTransmissionProgressChanged += _mt_MorseTransmissionProgressChanged;
            }
            // The base acquisition runs after the transmitter is resolved and subscribed.
            base.AcquireServices(serviceProvider, parameters);
        }

        /// <summary>
        /// Dispatch a method on a dispatcher if there is one
        /// Helper fnc dealing with one argument
        /// </summary>
        /// <typeparam name="T">Type of argument</typeparam>
        /// <param name="op">Target method</param>
        /// <param name="arg">Method argument</param>
        private void DispatchMaybe2<T>(Action<T> op, T arg)
        {
            // Calls made off the dispatcher thread are queued at Background priority and run
            // later. Calls on the dispatcher thread, or made when no WorkspaceDataModel is
            // imported, run immediately.
            if (WorkspaceDataModel != null && !WorkspaceDataModel.Dispatcher.CheckAccess())
                WorkspaceDataModel.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, op, arg);
            else
                op(arg);
        } // DispatchMaybe2

        /// <summary>
        /// Handler for MT ProgressChanged Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Event arguments</param>
        void _mt_MorseTransmissionProgressChanged(IMorseTransmitter sender, MorseProgressEventArgs args)
        {
            DispatchMaybe2(a =>
            {
                // The progress is a percentage of total time. For example, 3 s elapsed of 12 s
                // gives 100 * 3 / 12 = 25. A zero TotalTime gives NaN or infinity under double
                // division.
                ProgressPerCent = 100 * args.ElapsedTime.TotalSeconds / args.TotalTime.TotalSeconds;

                // At 100 or more, the view swaps back from Abort to Transmit.
                if (ProgressPerCent >= 100)
                {
                    AbortContext = Visibility.Collapsed;
                    TransmitContext = Visibility.Visible;
                }
                // Exactly 0 marks the start of a transmission, and the view swaps to the Abort
                // control.
                if (ProgressPerCent == 0)
                {
                    TransmitContext = Visibility.Collapsed;
                    AbortContext = Visibility.Visible;
                }
            }, args);

        } // _mt_MorseTransmissionProgressChanged


        /// <summary>
        /// Handler for MT Transmission Enabled Changed Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Event arguments</param>
        void _mt_MorseTransmissionEnabledChanged(IMorseTransmitter sender, bool args)
        {
            DispatchMaybe2(transmissionEnabled =>
            {
                // The handler argument is true when the transmitter is idle. Transmit also needs
                // non-empty text.
                TransmitEnabled = transmissionEnabled && _messageText.Length > 0;
                // AbortEnabled is the inverse of the idle flag, and its setter also disables Close
                // while a message is being sent.
                AbortEnabled = !transmissionEnabled;
                // Input is locked while transmitting, so the sentence passed to TransmitMorse
                // cannot change mid-send.
                InputEnabled = transmissionEnabled;
                // Whichever way the flag changes, a non-zero progress value is reset to 0.
                if (ProgressPerCent != 0 && !transmissionEnabled)
                {
                    // Something has gone wrong, or the whole input is erased while the dialog is active
                    ProgressPerCent = 0;
                }
                else if (ProgressPerCent != 0 && transmissionEnabled)
                {
                    ProgressPerCent = 0;
                    // We should not have been able to transmit
                }
            }, args);

        } // _mt_MorseTransmissionEnabledChanged


        /// <summary>
        /// Handle incoming attempt to close.
        /// </summary>
        /// <returns>False if it there is a problem with closing</returns>
        protected override bool AcceptChanges()
        {
            return base.AcceptChanges();
        }

        protected override void ReleaseServices()
        {
            // This unsubscribes before dropping the reference, so the transmitter keeps no
            // handlers into this view model.
            _mt.MorseTransmissionEnabledChanged -= _mt_MorseTransmissionEnabledChanged;
            _mt.MorseTransmissionProgressChanged -= _mt_MorseTransmissionProgressChanged;
            // Stop and ReleaseServices are called only when the service provider has no
            // transmitter, which is the case where this dialog created its own in AcquireServices.
            if (_serviceProvider.GetService(typeof (IMorseTransmitter)) == null)
            {
                (_mt as IComponentRunControl).Stop();
                (_mt as IComponentRunControl).ReleaseServices();
            }

            _mt = null;
            WorkspaceDataModel = null;
            base.ReleaseServices();
        }
        
        #endregion

        #region Imports and Exports

        /// <summary>
        /// WorkspaceDataModel import property
        /// </summary>
        [Import(typeof(IWorkspaceDataModel))]
        IWorkspaceDataModel WorkspaceDataModel { get; set; }

        /// <summary>
        /// Notify when satisfied.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        #endregion

        /// <summary>
        /// Maps uppercase letters and digits to their dot-dash patterns. Lowercase letters and
        /// punctuation are not keys.
        /// </summary>
        private Dictionary<char, MorseSymbolElement> _morseAlphabet = new Dictionary<char, MorseSymbolElement>(); 
           
        /// <summary>
        /// Dictionary.Add throws on duplicate keys, so this method must run only once per instance.
        /// The constructor calls it.
        /// </summary>
        public void MorseAlphabet() 
        {
            _morseAlphabet.Add('A', new MorseSymbolElement(".-"));   
            _morseAlphabet.Add('B', new MorseSymbolElement("-..."));   
            _morseAlphabet.Add('C', new MorseSymbolElement("-.-."));   
            _morseAlphabet.Add('D', new MorseSymbolElement("-.."));   
            _morseAlphabet.Add('E', new MorseSymbolElement(".")); 
            _morseAlphabet.Add('F', new MorseSymbolElement("..-."));   
            _morseAlphabet.Add('G', new MorseSymbolElement("--."));   
            _morseAlphabet.Add('H', new MorseSymbolElement("....")); 
            _morseAlphabet.Add('I', new MorseSymbolElement("..")); 
            _morseAlphabet.Add('J', new MorseSymbolElement(".---")); 
            _morseAlphabet.Add('K', new MorseSymbolElement("-.-"));  
            _morseAlphabet.Add('L', new MorseSymbolElement(".-.."));  
            _morseAlphabet.Add('M', new MorseSymbolElement("--"));   
            _morseAlphabet.Add('N', new MorseSymbolElement("-."));   
            _morseAlphabet.Add('O', new MorseSymbolElement("---"));   
            _morseAlphabet.Add('P', new MorseSymbolElement(".--."));  
            _morseAlphabet.Add('Q', new MorseSymbolElement("--.-"));  
            _morseAlphabet.Add('R', new MorseSymbolElement(".-."));   
            _morseAlphabet.Add('S', new MorseSymbolElement("..."));   
            _morseAlphabet.Add('T', new MorseSymbolElement("-")); 
            _morseAlphabet.Add('U', new MorseSymbolElement("..-"));  
            _morseAlphabet.Add('V', new MorseSymbolElement("...-"));  
            _morseAlphabet.Add('W', new MorseSymbolElement(".--"));   
            _morseAlphabet.Add('X', new MorseSymbolElement("-..-"));  
            _morseAlphabet.Add('Y', new MorseSymbolElement("-.--"));  
            _morseAlphabet.Add('Z', new MorseSymbolElement("--.."));  
            _morseAlphabet.Add('1', new MorseSymbolElement(".----"));  
            _morseAlphabet.Add('2', new MorseSymbolElement("..---"));  
            _morseAlphabet.Add('3', new MorseSymbolElement("...--"));  
            _morseAlphabet.Add('4', new MorseSymbolElement("....-"));  
            _morseAlphabet.Add('5', new MorseSymbolElement("....."));  
            _morseAlphabet.Add('6', new MorseSymbolElement("-...."));  
            _morseAlphabet.Add('7', new MorseSymbolElement("--..."));  
            _morseAlphabet.Add('8', new MorseSymbolElement("---.."));  
            _morseAlphabet.Add('9', new MorseSymbolElement("----."));  
            _morseAlphabet.Add('0', new MorseSymbolElement("-----"));  
        } 

        /// <summary>
        /// Starts as an empty sentence, so the transmit handler always has a non-null sentence to
        /// pass.
        /// </summary>
        private MorseSentence _morseSentence = new MorseSentence(new List<MorseWordElement>());
        private IMorseTransmitter _mt;
        private bool _transmitEnabled;
        private Visibility _transmitContext;

        private bool _abortEnabled;
        private Cursor _cursor = Cursors.Arrow;
        /// <summary>
        /// Abort starts hidden until the first 0 % progress event.
        /// </summary>
        private Visibility _abortContext = Visibility.Collapsed;

        /// <summary>
        /// Input starts enabled, before any transmitter event arrives.
        /// </summary>
        private bool _inputEnabled = true;
        private string _messageText = String.Empty;
        private double _progressPerCent;
        private IList<DisplayToken> _currentTokens = new List<DisplayToken>();
        private IServiceProvider _serviceProvider;

    }

    /// <summary>
    /// Base class of Tokens for display.
    /// Dash, Dot and PauseToken
    /// </summary>
    public abstract class DisplayToken
    {
        /// <summary>
        /// Duration of this token
        /// </summary>
        public double Duration { get; internal set; }

        /// <summary>
        /// Morse Token
        /// </summary>
        public IBasicMorseElement Token { get; internal set; }

        /// <summary>
        /// Background paint for this token
        /// </summary>
        public System.Windows.Media.Brush Background { get; internal set; }

        /// <summary>
        /// Protected (abstract) constructor for this display token abstract base class
        /// </summary>
        /// <param name="token">base Morse token</param>
        protected DisplayToken(IBasicMorseElement token)
        {
            // The Duration and Background of each token are set by the derived constructors.
            Token = token;
        }
    }

    /// <summary>
    /// Dash Token class with special treatment (currently only duration and background treatment)
    /// </summary>
    public class DashToken : DisplayToken
    {
        public DashToken(MorseTokenElement token)
            : base(token)
        {
            // Durations are relative widths for display. A dash at 10 is four times a dot at 2.5.
            Duration = 10;
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        }
    }

    /// <summary>
    /// Dot Token Class with special treatment
    /// </summary>
    public class DotToken : DisplayToken
    {
        public DotToken(MorseTokenElement token)
            : base(token)
        {
            Duration = 2.5;
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        }
    }

    public class PauseToken : DisplayToken
    {
        public PauseToken(MorsePauseElement token)
            : base(token)
        {
            // Pauses are transparent, so they show as gaps between the black dots and dashes.
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            // The duration depends on the pause level, from 25 for a letter up to 200 for a
            // sentence. Any other level leaves Duration at 0.
            switch (token.ElementLevel)
            {
                case MorseElementLevels.LetterLevel:
                    Duration = 25; break;
                case MorseElementLevels.WordLevel:
                    Duration = 50; break;
                case MorseElementLevels.SymbolLevel:
                    Duration = 100; break;
                case MorseElementLevels.SentenceLevel:
                    Duration = 200; break;
            }
        }
    }

    /// <summary>
    /// Validation rule for forcing uppercase letters on input morse characters
    /// </summary>
    public class MessageTextValidator : ValidationRule
    {
        /// <summary>
        /// Override ValidationResult
        /// </summary>
        /// <param name="value">Incoming value for validation</param>
        /// <param name="cultureInfo">Culture</param>
        /// <returns>Valid or Invalid Result</returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // The cast throws if the bound value is not a string. A null value passes as valid.
            var str = (string) value;
            if (str != null)
            {
                foreach (var letter in str)
                {
                    // Only 'A' .. 'Z' and '0' .. '9' pass, so every accepted character is an
                    // alphabet key. Spaces are rejected here.
                    if (!((letter >= 'A' && letter <= 'Z') || (letter >= '0' && letter <= '9'))) return new ValidationResult(false, "Character must be one of 'A' .. 'Z', '0' .. '9'");
                }
            }
            return ValidationResult.ValidResult;
        }
    }
}
