/*
 * Helper of the remote-control chips: the key names a chip shows are put in ascending order.
 */
namespace GarvoroHelper
{
    public static class GarvoroAPI
    {
        /// <summary>
        /// Puts two key names ("1" to "8") in ascending order
        /// </summary>
        public static void SortKeyNumber(ref string first, ref string second)
        {
            if (string.CompareOrdinal(first, second) > 0)
            {
                string temp = first;
                first = second;
                second = temp;
            }
        }
    }
}
