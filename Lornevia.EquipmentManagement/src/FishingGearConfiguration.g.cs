#pragma warning disable 1591

namespace Lornevia.EquipmentManagement {
    
    
    /// <summary>
    /// FishingGearConfiguration
    /// </summary>
    public partial class FishingGearConfiguration : System.Windows.Markup.IComponentConnector {
        
        #line hidden
        
        #line default
        #line hidden
        
        
        #line 28 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Grid formGrid;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label labelLib;
        
        #line default
        #line hidden
        
        
        #line 31 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label labelConf;
        
        #line default
        #line hidden
        
        
        #line 32 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.ListBox SensorLibraryList;
        
        #line default
        #line hidden
        
        
        #line 33 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.ListBox SelectedSensors;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Button moveSensorUp;
        
        #line default
        #line hidden
        
        
        #line 38 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Button moveSensorDown;
        
        #line default
        #line hidden
        
        
        #line 40 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Button addToConfiguration;
        
        #line default
        #line hidden
        
        
        #line 42 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Button removeFromConfiguration;
        
        #line default
        #line hidden
        
        
        #line 44 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Primitives.ToggleButton advancedConfiguration;
        
        #line default
        #line hidden
        
        
        #line 45 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label labelConfig;
        
        #line default
        #line hidden
        
        
        #line 49 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label sensorNamelabel1;
        
        #line default
        #line hidden
        
        
        #line 50 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label sensorNamelabel2;
        
        #line default
        #line hidden
        
        
        #line 51 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label sensorNamelabel3;
        
        #line default
        #line hidden
        
        
        #line 52 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label sensorValNamelabel1;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label sensorValNamelabel2;
        
        #line default
        #line hidden
        
        
        #line 54 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.Label sensorValNamelabel3;
        
        #line default
        #line hidden
        
        
        #line 58 "..\..\..\FishingGearConfiguration.xaml"
        internal System.Windows.Controls.ListView SensorDetails;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/FishingGearManager;component/fishinggearconfiguration.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\FishingGearConfiguration.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.formGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.labelLib = ((System.Windows.Controls.Label)(target));
            return;
            case 3:
            this.labelConf = ((System.Windows.Controls.Label)(target));
            return;
            case 4:
            this.SensorLibraryList = ((System.Windows.Controls.ListBox)(target));
            
            #line 32 "..\..\..\FishingGearConfiguration.xaml"
            this.SensorLibraryList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.SensorLibraryList_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 5:
            this.SelectedSensors = ((System.Windows.Controls.ListBox)(target));
            
            #line 33 "..\..\..\FishingGearConfiguration.xaml"
            this.SelectedSensors.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.SelectedSensors_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 6:
            this.moveSensorUp = ((System.Windows.Controls.Button)(target));
            
            #line 36 "..\..\..\FishingGearConfiguration.xaml"
            this.moveSensorUp.Click += new System.Windows.RoutedEventHandler(this.moveSensorUp_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            this.moveSensorDown = ((System.Windows.Controls.Button)(target));
            
            #line 38 "..\..\..\FishingGearConfiguration.xaml"
            this.moveSensorDown.Click += new System.Windows.RoutedEventHandler(this.moveSensorDown_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.addToConfiguration = ((System.Windows.Controls.Button)(target));
            
            #line 40 "..\..\..\FishingGearConfiguration.xaml"
            this.addToConfiguration.Click += new System.Windows.RoutedEventHandler(this.addToConfiguration_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.removeFromConfiguration = ((System.Windows.Controls.Button)(target));
            
            #line 42 "..\..\..\FishingGearConfiguration.xaml"
            this.removeFromConfiguration.Click += new System.Windows.RoutedEventHandler(this.removeFromConfiguration_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.advancedConfiguration = ((System.Windows.Controls.Primitives.ToggleButton)(target));
            return;
            case 11:
            this.labelConfig = ((System.Windows.Controls.Label)(target));
            return;
            case 12:
            
            #line 46 "..\..\..\FishingGearConfiguration.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OSK_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            this.sensorNamelabel1 = ((System.Windows.Controls.Label)(target));
            return;
            case 14:
            this.sensorNamelabel2 = ((System.Windows.Controls.Label)(target));
            return;
            case 15:
            this.sensorNamelabel3 = ((System.Windows.Controls.Label)(target));
            return;
            case 16:
            this.sensorValNamelabel1 = ((System.Windows.Controls.Label)(target));
            return;
            case 17:
            this.sensorValNamelabel2 = ((System.Windows.Controls.Label)(target));
            return;
            case 18:
            this.sensorValNamelabel3 = ((System.Windows.Controls.Label)(target));
            return;
            case 19:
            this.SensorDetails = ((System.Windows.Controls.ListView)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
