/*
 * Passes user requests on to the Bluetooth model. Each Request method stores the port on the
 * model, and for settings also the module name and password. It then calls Run with the matching
 * RunMode, which starts the work on a background thread and returns at once. SetModel must be
 * called before any request, because the model field is used without a check.
 */
using System.Windows.Forms;

namespace BTPairingTool
{
    public class BluetoothController : IBluetoothController
    {
        private BluetoothModule model;
        private IView view;

        public BluetoothController() { }

        /// <summary>
        /// Set a Model
        /// </summary>
        /// <param name="paramModel">Bluetooth Module</param>
        public void SetModel(BluetoothModule paramModel)
        {
            this.model = paramModel;
        }

        /// <summary>
        /// Set a View
        /// </summary>
        /// <param name="paramView">Bluetooth View</param>
        public void SetView(IView paramView)
        {
            this.view = paramView;
        }

        /// <summary>
        /// Starts mutual pairing, in which the model runs its four numbered steps in order.
        /// </summary>
        public void RequestPerformProcess(string paramPortName)
        {
            this.model.SetPortName(paramPortName);
            this.model.Run(BluetoothModel.RunMode.Between);
        }

        public void RequestAndroidPairing(string paramPortName)
        {
            this.model.SetPortName(paramPortName);
            this.model.Run(BluetoothModel.RunMode.Android);
        }

        public void RequestUpdateSettings(string paramPort, string paramModuleName, string paramModulePW)
        {
            this.model.SetPortName(paramPort);
            this.model.SetModuleName(paramModuleName);
            this.model.SetModulePW(paramModulePW);
            this.model.Run(BluetoothModel.RunMode.Setting);
        }
    }
}
