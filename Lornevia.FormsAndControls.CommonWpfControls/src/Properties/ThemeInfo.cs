using System.Windows;

// The default templates (FormBase, PaneViewBase) stand in this assembly's Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
