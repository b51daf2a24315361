/*
 * The control binds to itself, so changes to ProductName and ProductSubText raise PropertyChanged
 * for its bindings to refresh. Load reads the product name from the node and hands the node and
 * locator to the values area that holds the readouts. HasMenuItems, the child lookup and state
 * load and save pass through to that same area. LoadConfiguration reads HasShutdown; the other
 * run-control steps do nothing and report success.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// The top bar of the main window: the product name from the TopLine node (productName) with
    /// the sub text the main frame sets, and the readouts of the TopLine node (ValuesArea). Its
    /// configuration (the main frame's TopLine key) says whether it has the shutdown (HasShutdown).
    /// </summary>
    public partial class TopBar : UserControl, IMenu, ITopBar, IComponentInfo, IObjectInfo, IPersistStateDN, INotifyPropertyChanged
    {
        /// <summary>
        /// Both start empty, not null, until Load or the main frame sets them.
        /// </summary>
        private string _productName = "";
        private string _productSubText = "";

        public TopBar()
        {
            InitializeComponent();
            // Setting DataContext to this control lets bindings inside it resolve against
            // ProductName and ProductSubText.
            DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name passed must match the property name exactly, or a bound element will not
        /// refresh.
        /// </summary>
        private void Notify(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public string ProductName
        {
            get { return _productName; }
            // PropertyChanged is raised on every set, even when the value is the same.
            set
            {
                _productName = value;
                Notify("ProductName");
            }
        }

        #region ITopBar

        public IRegisterMenuItem TopBarValues
        {
            get { return values; }
        }

        public bool HasShutdown { get; private set; }

        public string ProductSubText
        {
            get { return _productSubText; }
            set
            {
                _productSubText = value;
                Notify("ProductSubText");
            }
        }

        #endregion

        #region IMenu

        /// <summary>
        /// A null node keeps the current product name, yet values.Load is still called with the
        /// null node.
        /// </summary>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            if (menuItemNode != null)
                ProductName = XmlUtilities.GetXmlAttribute(menuItemNode, "productName");
            values.Load(menuItemNode, locator);
        }

        /// <summary>
        /// Reads and writes go straight to the values area.
        /// </summary>
        public bool HasMenuItems
        {
            get { return values.HasMenuItems; }
            set { values.HasMenuItems = value; }
        }

        #endregion

        #region IComponentRunControl

        /// <summary>
        /// A null store leaves HasShutdown unchanged (false at first), and a missing key gives
        /// false. The result is true in every case.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            if (stg != null)
                HasShutdown = new ParamStg(stg.RawSTG).GetBoolValue("HasShutdown", false);
            return true;
        }

        /// <summary>
        /// This and the next three steps do no work and always report success.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            return true;
        }

        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public bool ReleaseServices()
        {
            return true;
        }

        #endregion

        #region IComponentInfo, IObjectInfo

        /// <summary>
        /// The IObjectInfo Name and Description below forward to these, so setting either one
        /// changes both.
        /// </summary>
        string IComponentInfo.Name { get; set; } = "TopBar";

        int IComponentInfo.Id { get; set; }

        string IComponentInfo.Description { get; set; } = "The TopBar";

        /// <summary>
        /// The readouts (ValuesArea), whose parameters are found below the top bar.
        /// </summary>
        IEnumerable IComponentInfo.Children
        {
            // Each call returns a new one-element array holding the values area.
            get { return new object[] { values }; }
        }

        object IComponentInfo.GetChildByName(string child)
        {
            // Only an exact, case-sensitive match with the values area's IObjectInfo Name returns
            // it; any other name gives null.
            return ((IObjectInfo)values).Name == child ? values : null;
        }

        string IObjectInfo.CLSID
        {
            get { return null; }
        }

        string IObjectInfo.Description
        {
            get { return ((IComponentInfo)this).Description; }
            set { ((IComponentInfo)this).Description = value; }
        }

        /// <summary>
        /// There are no sub-objects: the enumerator is null and SubObjectsCount is 0.
        /// </summary>
        void IObjectInfo.EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        /// <summary>
        /// This ID is stored on its own, apart from IComponentInfo.Id.
        /// </summary>
        int IObjectInfo.ID { get; set; }

        object IObjectInfo.MetaObject
        {
            get { return null; }
        }

        string IObjectInfo.Name
        {
            get { return ((IComponentInfo)this).Name; }
            set { ((IComponentInfo)this).Name = value; }
        }

        object IObjectInfo.Owner
        {
            get { return null; }
        }

        int IObjectInfo.SubObjectsCount
        {
            get { return 0; }
        }

        #endregion

        #region IPersistStateDN

        /// <summary>
        /// The top bar's state is that of its readouts.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // The result code is the one the values area reports; SaveState_r below works the same
            // way.
            values.LoadState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            values.SaveState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);
        }

        #endregion
    }
}
