/*
 * Defines the contracts between the parts: IBluetoothModel lets the model take its view and push
 * result lines, IBluetoothController is what the interface calls to start each workflow, and IView
 * writes output, toggles controls and progress, and looks up text by resource key.
 */
using System.Drawing;

namespace BTPairingTool
{
    public interface IBluetoothModel
    {
        void SetView(IView paramView);
        void Update(string result);
        void Update(string result, Color paramColor);
    }

    public interface IBluetoothController
    {
        void RequestPerformProcess(string paramPortName);
        void RequestAndroidPairing(string paramPortName);
        void RequestUpdateSettings(string paramPortName, string paramModuleName, string paramModulePW);
        void SetModel(BluetoothModule paramModel);
        void SetView(IView paramView);
    }

    public interface IView
    {
        void UpdateResultString(string result);
        void UpdateResultString(string result, Color color);
        void SetEnableContolrs(bool flag);
        void ShowProgress();
        void StopProgress();
        string GetResourceString(string itemName);
    }
}
