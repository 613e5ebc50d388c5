/*
 * Stand-in for a WMI ManagementObject as the serial-port query returns it: a device with the one
 * property the editor reads, "Name".
 */
namespace System.Management
{
    public class ManagementObject
    {
        private readonly string mName;

        internal ManagementObject(string name)
        {
            mName = name;
        }

        /// <summary>
        /// The value of "Name"; any other property is not found, as WMI reports it.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            if (propertyName == "Name")
            {
                return mName;
            }
            throw new ManagementException("Not found");
        }
    }
}
