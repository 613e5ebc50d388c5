/*
 * Stand-in for WMI's ManagementException, the error a query or a property read reports.
 */
namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
