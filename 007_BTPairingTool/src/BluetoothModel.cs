/*
 * Declares the shared state and operations of a Bluetooth module driver: AT command strings,
 * serial settings, the target port, the name and password to write, and the two MAC addresses
 * captured during pairing. All of these are public fields that the concrete driver reads and
 * writes between steps. Run selects one of three workflows by RunMode, and a false return from a
 * numbered step method stops the sequence.
 */
using System;

using System.IO.Ports;
using System.Windows.Forms;


namespace BTPairingTool
{
    public abstract class BluetoothModel
    {
        public enum RunMode
        {
            Between, // Perform Mutual Pairing
            Android, // Perform Android Configuration
            Setting  // Update Module Settings
        }

        // Basic Commands
        public readonly string COMMAND_AT = "AT\r";
        public readonly string COMMAND_ATZ0 = "ATZ0\r";
        public readonly string COMMAND_ATR0 = "ATR0\r";
        public readonly string COMMAND_ATR1 = "ATR1\r";
        public readonly string COMMAND_ATO0 = "ATO0\r";
        public readonly string COMMAND_ATO1 = "ATO1\r";
        public readonly string COMMAND_ATB = "ATB?\r";
        public readonly string COMMAND_ATL1 = "ATL1\r";
        /// <summary>
        /// Unlike the complete commands above, which end in "\r", ATD=, ATN= and ATP= are prefixes;
        /// callers append the value and the "\r" themselves.
        /// </summary>
        public readonly string COMMAND_ATD = "ATD=";        // ATD=98-d3-32-20-94-c6
        public readonly string COMMAND_ATE0 = "ATE0\r";

        // Module Settings
        public readonly string COMMAND_ATN = "ATN=";        // ATN=DEVICE
        public readonly string COMMAND_ATP = "ATP=";        // ATP=0001

        // Basic Settings
        public int BaudRateValue;
        public Parity ParityValue;
        public StopBits StopBitsValue;
        public int DataBitsValue;
        public Handshake HandShakeValue;

        // PortSetting
        public string PortName;

        // Commands
        public string moduleName = string.Empty;
        public string modulePW = string.Empty;

        // Bluetooth MAC Address
        public string MASTER_MAC = string.Empty;
        /// <summary>
        /// MASTER_MAC is filled by the first pairing step and SLAVE_MAC by the second; later steps
        /// split them on '-', so both must hold dash-separated addresses before they are used.
        /// </summary>
        public string SLAVE_MAC = string.Empty;

        // Abstract Methods
        public abstract void FindBaudRate();
        public abstract Boolean Perform_1ST_STEP();
        public abstract Boolean Perform_2ND_STEP();
        public abstract Boolean Perform_3RD_STEP();
        public abstract Boolean Perform_4TH_STEP();

        public abstract void SetPortName(string paramPort);
        public abstract void SetModuleName(string paramName);
        public abstract void SetModulePW(string paramPW);

        public abstract void Perform_Process();
        public abstract void AndroidPairing();
        public abstract void UpdateSettings();

        public abstract void Run(RunMode mode);
    }
}
