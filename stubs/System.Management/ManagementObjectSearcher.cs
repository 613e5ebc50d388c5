/*
 * Stand-in for WMI's ManagementObjectSearcher: it answers one kind of query, the serial-port query
 * of RogicAPI.GetDeviceList (a Win32_PnPEntity query on names with "(COM", or Win32_SerialPort),
 * with the serial ports this machine has (SerialPort.GetPortNames), each named like
 * "USB Serial Port (/dev/ttyUSB9)". Any other query gets an empty collection.
 */
using System.Collections.Generic;
using System.IO.Ports;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string mQuery;

        public ManagementObjectSearcher(string queryString)
        {
            mQuery = queryString;
        }

        /// <summary>
        /// Runs the query now, so ports that appear or vanish between two calls are seen.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            List<ManagementObject> found = new List<ManagementObject>();
            string query = mQuery ?? "";
            if (query.IndexOf("(COM", StringComparison.OrdinalIgnoreCase) >= 0
                || query.IndexOf("Win32_SerialPort", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                foreach (string port in SerialPort.GetPortNames())
                {
                    string kind = port.Contains("USB") || port.Contains("ACM") ? "USB Serial Port" : "Communications Port";
                    found.Add(new ManagementObject(kind + " (" + port + ")"));
                }
            }
            return new ManagementObjectCollection(found);
        }
    }
}
