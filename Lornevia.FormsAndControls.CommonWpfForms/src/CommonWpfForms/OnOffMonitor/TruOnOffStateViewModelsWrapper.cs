/*
 * Creates up to two on/off monitor view models from the OnOffState entries of a menu configuration
 * node and binds them to two on/off state controls. Both controls start collapsed. Each entry
 * whose Visible attribute is true gets a view model, which becomes the DataContext of the first
 * control for Id 0 or of the second for any other Id, and that control is made visible. The
 * wrapper passes itself to each view model, which hands it on when the monitor dialog is opened.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    public class TruOnOffStateViewModelsWrapper : IViewModelWrapperBeamformer
    {
        private readonly List<TruOnOffStateViewModel> _truOnOffStateViewModels = new List<TruOnOffStateViewModel>(2);

        public TruOnOffStateViewModelsWrapper(TruOnOffState truOnOffState1, TruOnOffState truOnOffState2, 
            XmlNode menuItemNode, IServiceLocator locator)
        {
            truOnOffState1.Visibility = Visibility.Collapsed;
            truOnOffState2.Visibility = Visibility.Collapsed;

            if (menuItemNode != null)
            {
                var xmlNodeList = menuItemNode.SelectNodes("OnOffState");
                if (xmlNodeList != null)
                {
                    foreach (XmlNode xmlNode in xmlNodeList)
                    {
                        // Id defaults to 0 when the attribute is absent; Convert.ToInt32 throws
                        // FormatException for text that is not a number.
                        var beamformerID = Convert.ToInt32(XmlUtilities.GetXmlAttribute(xmlNode, "Id", "0"));
                        // Visibility can be changed in the Config.xml
                        string xmlAttribute = XmlUtilities.GetXmlAttribute(xmlNode, "Visible", "false").ToLower();

                        if (xmlAttribute == "true")
                        {
                            // The whole menu node is passed rather than this entry, so the view
                            // model reads its own Visible flag from the first OnOffState entry.
                            var viewModel = new TruOnOffStateViewModel(menuItemNode, locator, beamformerID, this);
                            _truOnOffStateViewModels.Add(viewModel);
                            // Id 0 binds the first control; every other Id, not only 1, binds the
                            // second, so a later entry can replace an earlier DataContext.
                            if (beamformerID == 0)
                            {
                                truOnOffState1.Visibility = Visibility.Visible;
                                truOnOffState1.DataContext = viewModel;
                            }
                            else
                            {
                                truOnOffState2.Visibility = Visibility.Visible;
                                truOnOffState2.DataContext = viewModel;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns view models in creation order, not by Id. For example, if only an Id 1 entry is
        /// visible, this returns its view model and ViewModelBeamformer2 returns null.
        /// </summary>
        public TruOnOffStateViewModel ViewModelBeamformer1
        {
            get
            {
                if (_truOnOffStateViewModels.Count > 0)
                {
                    return _truOnOffStateViewModels[0];
                }
                return null;
            }
        }

        public TruOnOffStateViewModel ViewModelBeamformer2
        {
            get
            {
                if (_truOnOffStateViewModels.Count > 1)
                {
                    return _truOnOffStateViewModels[1];
                }
                return null;
            }
        }
    }
}
