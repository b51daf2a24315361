/*
 * Offset-only data model that binds three parameters through XyzDataModelBase and reports each
 * remote axis change as OnOffsetDataChanged carrying the whole cached _xyz.
 */
namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class XyzDataModel : XyzDataModelBase, IOffsetDataModel, IInstrumentInstallationDataModel
    {
        public XyzDataModel(string parameterPath) : base(parameterPath)
        {   
        }
        
        public XyzDataModel(string xPath, string yPath, string zPath) : base(xPath, yPath, zPath)
        {
        }

        /// <summary>
        /// Updates the cache and the parameters but raises no OnOffsetDataChanged, because only
        /// remote changes do.
        /// </summary>
        public void SetXyzValue(double x, double y, double z)
        {
            SetXyzValueInternal(x, y, z);
        }

        protected override void OnDataChanged()
        {
            if (OnOffsetDataChanged != null)
            {
                OnOffsetDataChanged(_xyz);
            }
        }

        public event OffsetDataDelegate OnOffsetDataChanged;
    }
}
