namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Class exposed to SocketUtilities.. 
    /// </summary>
    public interface IServiceConfig
    {
        #region Member methods
        /// <summary>
        /// Gets a specified application info.
        /// </summary>
        string GetInfo();

        /// <summary>
        /// Executes a received command from a client.
        /// </summary>
        string ExecuteReceivedCommand(string receivedCommand);

        /// <summary>
        /// Starts a specified application.
        /// </summary>
        string StartApplication();

        /// <summary>
        /// When forceKill is true the process is killed; otherwise quitPipeName names the pipe used
        /// to ask it to quit.
        /// </summary>
        string StopApplication(bool forceKill, string quitPipeName);
        bool IsRunning();
        void Start();
        void Stop(bool forceKill, string quitPipeName);
        void Suspend(bool forceKill, string quitPipeName);
        void Resume();
        #endregion        

        #region Properties
        /// <summary>
        /// LocalIp2 is a second address the service can use.
        /// </summary>
        string LocalIp  
        {
            get;
        }
        string LocalIp2
        {
            get;
        }
        int Port
        {
            get;
        }
        string ApplicationName
        {
            get;
        }
        string ApplicationArguments
        {
            get;
        }
        string ApplicationPath
        {
            get;
        }
        /// <summary>
        /// When true the application starts without an explicit command.
        /// </summary>
        bool AutoStart
        {
            get;            
        }
        
        #endregion
    }
}
