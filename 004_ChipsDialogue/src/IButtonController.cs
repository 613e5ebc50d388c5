/*
 * The side of the 8-key remote dialog that its key buttons talk to: a key asks it to press or
 * release a key and reads the press count and the direction flag it keeps.
 */
namespace REMOCON8KEY
{
    public interface IButtonController
    {
        /// <summary>
        /// Marks the key pressed, counts it and, for a direction key, sets the direction flag.
        /// </summary>
        void setPressedKey(int index);

        bool getPressedKey(int index);

        void ResetCounter();

        void IncreasePressedCount();

        void DecreasePressedCount();

        int GetPressedCount();

        void SetPressedDir(bool flag);

        bool GetPressedDir();
    }
}
