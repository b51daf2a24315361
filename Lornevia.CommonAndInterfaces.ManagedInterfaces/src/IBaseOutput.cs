/*
 * An output destination that holds its configuration and output target, opens and closes its
 * subscriptions, copies settings from another configuration and checks a configuration.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    public interface IBaseOutput
    {
        BaseOutputConfiguration BaseOutputConfiguration
        {
            get;
            set;
        }

        IOutput Output 
        { 
            get; 
            set;
        }

        void OpenSubscriptions();
      
        void CloseSubscriptions();
        
        void CopyConfiguration(BaseOutputConfiguration srcBase);
        
        bool CheckSettings(BaseOutputConfiguration configuration);
    }
}
