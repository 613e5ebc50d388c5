/*
 * The twelve-key virtual remote control opened from the Mode menu: L1, L2, R1, R2, the four
 * direction keys and V, X, E, O, plus a close key.
 */
namespace Virtual
{
    public class VirtualRemocon12 : VirtualRemoconBase
    {
        public VirtualRemocon12()
        {
            AddKey("L2", false, 30, 30, 60, 30);
            AddKey("L1", false, 30, 70, 60, 30);
            AddKey("R2", false, 240, 30, 60, 30);
            AddKey("R1", false, 240, 70, 60, 30);

            AddKey("UP", true, 68, 130, 50, 40);
            AddKey("LEFT", true, 18, 175, 50, 40);
            AddKey("RIGHT", true, 118, 175, 50, 40);
            AddKey("DOWN", true, 68, 220, 50, 40);

            AddKey("V", false, 222, 130, 45, 40);
            AddKey("E", false, 177, 175, 45, 40);
            AddKey("O", false, 267, 175, 45, 40);
            AddKey("X", false, 222, 220, 45, 40);

            AddCloseKey(115, 340, 100, 35);
        }
    }
}
