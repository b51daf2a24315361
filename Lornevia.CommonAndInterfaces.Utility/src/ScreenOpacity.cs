/*
 * Follows the brightness parameter on a parameter server and sets the user's ScreenCurtainOpacity
 * on each change. Both public constructors look up IParameterServerDN and pass it to the private
 * one. That constructor builds a proxy set, adds the brightness proxy, hooks its change event and
 * subscribes. Close removes the hook and the subscription.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Keeps the ScreenCurtainOpacity of its user in step with the screen brightness parameter.
    /// </summary>
    public class ScreenOpacity
    {
        private readonly IScreenOpacity _user;
        private readonly DoubleParameterProxy _brightness = new DoubleParameterProxy();
        private ParameterProxySet _parameterSet;

        public ScreenOpacity(IServiceProvider serviceProvider, IScreenOpacity user)
            : this(serviceProvider.GetService(typeof(IParameterServerDN)), user)
        {
        }

        public ScreenOpacity(IServiceLocator locator, IScreenOpacity user)
            : this(locator.LocateService(typeof(IParameterServerDN)), user)
        {
        }

        private ScreenOpacity(object parameterServer, IScreenOpacity user)
        {
            _user = user;
            // Without a server nothing is subscribed and _parameterSet stays null, so Close does
            // nothing.
            if (parameterServer == null)
                return;
            _parameterSet = new ParameterProxySet(parameterServer);
            _parameterSet.Add(_brightness.Initialize(ScreenBrightness.ParameterName));
            _brightness.ValueChangeEvent += Brightness_ValueChangeEvent;
            _parameterSet.Subscribe("Local");
        }

        private void Brightness_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Brightness 70 gives an opacity of 1.0 - 70 / 100 = 0.3, and a null value converts to
            // 0, which gives a fully opaque curtain.
            _user.ScreenCurtainOpacity = ScreenBrightness.ConvertBrightnessToCurtainOpacity(Convert.ToDouble(args.parameterValue));
        }

        /// <summary>
        /// Stops following the brightness parameter.
        /// </summary>
        public void Close()
        {
            if (_parameterSet == null)
                return;
            _brightness.ValueChangeEvent -= Brightness_ValueChangeEvent;
            _parameterSet.Unsubscribe();
            // Clearing the set makes a second Close return early.
            _parameterSet = null;
        }
    }
}
