/*
 * Holds the constants the communication class sends and matches: the baud rates tried in order
 * when probing a module, the reply markers searched for in received text, the mode labels and one
 * command list per task. NextCommand walks each list by index; the STEP, Close, ReConnect,
 * BluetoothInfo and ATL entries are not written as they stand but handled by the communication
 * class.
 */
using System;

namespace BTPairingTool
{
    /// <summary>
    /// AT Command용 Definition 추가 정리
    /// </summary>
    static class ATDefine
    {
        /// <summary>
        /// Probe order for the rate scans; NextCommand also uses index 1, 19200, after ATZ0.
        /// </summary>
        public static readonly int[] mBaudrates = { 9600, 19200, 57600, 115200 };

        public static readonly String OK = "OK";
        public static readonly String ERROR = "ERROR";
       
        /// <summary>
        /// An ATDV reply containing this address selects the first mode label.
        /// </summary>
        public static readonly String DEFAULT_ADDRESS = "0000-00-000000";

        /// <summary>
        /// Indexed 0, 1 and 2 by the ATDV branch of the data handler.
        /// </summary>
        public static readonly String[] mStrCurrentModes = { "Device Pairing", "Module Pairing" , "Unknown"};

        public static readonly ATCommand.CommandKind[] mBaudrateInfoSquence =
        {
            ATCommand.CommandKind.AT,
            ATCommand.CommandKind.ATDV
        };

        public static readonly ATCommand.CommandKind[] mBaudrateChangeSquence =
        {
            ATCommand.CommandKind.ATR1,
            ATCommand.CommandKind.ATL
        };

        /// <summary>
        /// The first entry's name is supplied by InitSquence; ATPS gets the pin through the
        /// look-ahead.
        /// </summary>
        public static readonly ATCommand.CommandKind[] mModuleNameChangeSquence =
        {
            ATCommand.CommandKind.ATNS,
            ATCommand.CommandKind.ATPS
        };

        public static readonly ATCommand.CommandKind[] mDevicePairingSquence =
        {
            ATCommand.CommandKind.AT,
			ATCommand.CommandKind.ATZ0,
            ATCommand.CommandKind.ReConnect,
            ATCommand.CommandKind.AT,
            ATCommand.CommandKind.ATNS,
            ATCommand.CommandKind.ATPS,
           
			ATCommand.CommandKind.ATR1,
            ATCommand.CommandKind.ATL
        };

        /// <summary>
        /// The first ATBV reads module one, STEP2 asks for a swap and BluetoothInfo rescans the
        /// rates; the second ATBV reads module two, and the ATDS entries, the second after the
        /// STEP3 swap back, give each module the other's address.
        /// </summary>
        public static readonly ATCommand.CommandKind[] mModulePairingSquence =
        {
            ATCommand.CommandKind.STEP1,

            ATCommand.CommandKind.AT,
			ATCommand.CommandKind.ATZ0,
            ATCommand.CommandKind.ReConnect,
            ATCommand.CommandKind.AT,

			ATCommand.CommandKind.ATR0,
         	ATCommand.CommandKind.ATBV,
            ATCommand.CommandKind.ATL,
            
            ATCommand.CommandKind.ReConnect,
            ATCommand.CommandKind.STEP2,

            ATCommand.CommandKind.BluetoothInfo,
                       
            ATCommand.CommandKind.AT,
            ATCommand.CommandKind.ATZ0,
			ATCommand.CommandKind.ReConnect,
            ATCommand.CommandKind.AT,
            
            ATCommand.CommandKind.ATBV,
                 
			ATCommand.CommandKind.ATDS,
       		ATCommand.CommandKind.ATO0,
         		
         	ATCommand.CommandKind.ATR1,
            ATCommand.CommandKind.ATL,
			ATCommand.CommandKind.ReConnect,
            ATCommand.CommandKind.STEP3,

            ATCommand.CommandKind.BluetoothInfo,
			ATCommand.CommandKind.AT,

         	ATCommand.CommandKind.ATDS
		   

        };

    }
}
