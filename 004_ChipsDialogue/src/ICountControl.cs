/*
 * The side of a virtual remote's host form that the remote control talks to: the count of keys
 * held down, the flag for a held direction key, and closing the (borderless) form.
 */
namespace IPressCounter
{
    public interface ICountControl
    {
        void SetPressedDir(bool flag);

        bool GetPressedDir();

        /// <summary>
        /// Clears the count and the direction flag.
        /// </summary>
        void ResetCounter();

        void IncreasePressedCount();

        void DecreasePressedCount();

        int GetPressedCount();

        void ExitForm();
    }
}
