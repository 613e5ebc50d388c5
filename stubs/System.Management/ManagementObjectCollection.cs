/*
 * Stand-in for WMI's ManagementObjectCollection: the result of ManagementObjectSearcher.Get(),
 * with its Count and enumeration of ManagementObject.
 */
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> mObjects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            mObjects = objects;
        }

        public int Count
        {
            get { return mObjects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return mObjects.GetEnumerator();
        }
    }
}
