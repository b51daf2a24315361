using System;
using System.ComponentModel.Composition;
using System.Diagnostics;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [DebuggerDisplay("PartName={PartName}, ViewType={ViewType}, ParentViewName={ParentViewName}")]
    public class LayerViewModelBase : ViewModelBase, ILayerViewModel, ISkinUser
    {
        private string _parentViewName;
        private ViewType _viewType;
        private bool _isVisible;
        private string _layerId;
        private bool _isParentViewVisible;
        /// <summary>
        /// ShowLayer starts true, so a new layer becomes visible as soon as its parent view is
        /// marked visible.
        /// </summary>
        private bool _showLayer = true;

        #region Construction & destruction
        public LayerViewModelBase()
        {
            // IsVisible starts true even though IsParentViewVisible starts false; the first call
            // to HandleVisibility sets them to agree.
            _isVisible = true;
        }

        #endregion 
        
        #region Properties 
        
        /// <summary>
        /// AllowDefault lets composition succeed without an exporter; Start then skips the view
        /// transformation lookup when this is null.
        /// </summary>
        [Import("GetViewTransformation", AllowDefault = true)]
        public Func<string, ViewType, IViewTransformation> GetViewTransformation { get; set; }
        
        /// <summary>
        /// This import has no AllowDefault, so composition fails if no ISkinManager is exported.
        /// </summary>
        [Import(typeof(ISkinManager))]
        public ISkinManager SkinManager { get; set; }

        public IViewTransformation ViewTransformation { get; set; }  

        /// <summary>
        /// Subscribed in Start to the transformation's TransformationChanged event; derived layers
        /// override this to redraw.
        /// </summary>
        public virtual void ViewTransformationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the type of the view
        /// </summary>
        public ViewType ViewType
        {
            get { return _viewType; }
            set
            {
                _viewType = value;
                OnPropertyChanged("ViewType");
            }
        }

        /// <summary>
        /// Gets or sets the name of the parent view
        /// </summary>
        public string ParentViewName
        {
            get { return _parentViewName; }
            set 
            {
                _parentViewName = value;
                OnPropertyChanged("ParentViewName");
            }
        }

        /// <summary>
        /// Gets or sets id for hanging layer order
        /// </summary>
        public string LayerId
        {
            get { return _layerId; }
            set
            {
                _layerId = value;
                OnPropertyChanged("LayerId");
            }
        }

        public IViewDataManager ViewDataManager { get; set; }

        /// <summary>
        /// A possibility to show/hide the layer
        /// </summary>
        public bool IsParentViewVisible
        {
            get
            {
                return _isParentViewVisible;
            }
            set
            {
                _isParentViewVisible = value;
                OnPropertyChanged("IsParentViewVisible");
                // Recomputes IsVisible after the parent view's visibility changes.
                HandleVisibility();
            }
        }

        /// <summary>
        /// Get/set whether the layer is visible.
        /// If the parent setting IsParentViewVisible and ShowLayer both are true => IsVisible is true
        /// Otherwise false.
        /// </summary>
        public virtual bool IsVisible
        {
            get { return _isVisible; }
            // Only HandleVisibility within this assembly sets this, so IsVisible always follows
            // ShowLayer and IsParentViewVisible.
            internal set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
                // Runs after the change notification, so overrides already see the new value.
                OnVisibilityChanged(value);
            }
        }

        /// <summary>
        /// A possibility to temporarly show/hide this layer from within a view.
        /// </summary>
        public bool ShowLayer
        {
            get
            {
                return _showLayer;
            }
            set
            {
                _showLayer = value;
                OnPropertyChanged("ShowLayer");
                HandleVisibility();
            }
        }

        private void HandleVisibility()
        {
            // IsVisible is written only when the result differs, so IsVisible and
            // OnVisibilityChanged fire only on a real change.
            bool visible = ShowLayer && IsParentViewVisible;
            if (visible != IsVisible)
                IsVisible = visible;
        }
        protected virtual void OnVisibilityChanged(bool isVisible)
        {
        }

        #endregion

        /// <summary>
        /// The name of a part that can be used for displaying in a user interface like a menu.
        /// </summary>
        public string PartName { get; protected set; }

        /// <summary>
        /// Start method.
        /// </summary>
        /// <returns>True if the part has been started and false otherwise</returns>
        public virtual bool Start()
        {
            if(GetViewTransformation != null)
            {
                // An Undefined view type never gets a transformation, so ViewTransformation stays
                // null for such layers.
                if(ViewType != ViewType.Undefined)
                {
                    if(ViewTransformation != null)
                        ViewTransformation.TransformationChanged -= ViewTransformationChanged;
                    ViewTransformation = GetViewTransformation(ParentViewName, ViewType);
                    // Start subscribes the handler once, and Stop removes it again.
                    if(ViewTransformation != null)
                        ViewTransformation.TransformationChanged += ViewTransformationChanged;
                }
            }

            if(SkinManager!=null)
            {
                // Registers this layer with the skin manager.
                SkinManager.Advice(this);
            }

            return true; 
        }

        public virtual bool Stop()
        {
            if(ViewTransformation != null)
                ViewTransformation.TransformationChanged -= ViewTransformationChanged;
            if(SkinManager!=null)
                SkinManager.UnAdvice(this);
            return true;
        }

        /// <summary>
        /// A method for loading configuration data.
        /// This method is called directly after the part is created.
        /// Configuration data must be loaded first, since GUI, ViewTransformation, default Layer order, etc depends on it.
        /// </summary>
        /// <param name="paramStg">Reference to ParamStg containing configuration data</param>
        /// <returns>True if the configuration has been loaded, false otherwise</returns>
        public virtual bool LoadConfiguration(IHierarchicalParameterStg paramStg)
        {
            return true;
        }

        /// <summary>
        /// A method for loading state data.
        /// This method is called directly after the part is started.
        /// </summary>
        /// <param name="paramStg">Reference to ParamStg containing state data</param>
        /// <param name="isFactoryDefault"></param>
        /// <returns>True if the state has been loaded, false otherwise</returns>
        public virtual bool LoadState(IParamStg paramStg, bool isFactoryDefault)
        {
            return true;
        }

        /// <summary>
        /// A method for saving state.
        /// </summary>
        /// <param name="paramStg">Reference to ParamStg </param>
        /// <returns>True if the state has been saved, false otherwise</returns>
        public virtual bool SaveState(IParamStg paramStg)
        {
            return true;
        }

        /// <summary>
        /// Initialize the skin of the visual user interface
        /// </summary>
        /// <param name="skinManager">The Skin Manager</param>
        public virtual void InitializeSkin(ISkinManager skinManager)
        {
        }

        public virtual void OnSkinChanged(object sender, EventArgs e)
        {
        }

        public virtual void OnLanguageChanged(object sender, EventArgs e)
        {
        }
    }
}
