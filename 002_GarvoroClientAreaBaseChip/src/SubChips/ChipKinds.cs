/*
 * Chip kinds that the sensor and remote chips set through an enum or a constant instead of a
 * literal. The values are those the dispatchers (CLanguage, MainFrame.3 save_Parsing, the palette
 * in MainFrame.12) handle for these chips.
 */
namespace Garvoro.ClientArea.BaseChip.SubChips
{
    /// <summary>
    /// Kinds of MagneticSensor, PIRSensor, their end chip SensorEnd and BluetoothControl10Key
    /// </summary>
    public enum enBlockProp
    {
        BT_REMOTECONTROL = 153,
        MAGNETICSENSOR = 161,
        PIRSENSOR = 162,
        SENSOREND = 231
    }

    /// <summary>
    /// Kinds of TiltSensor, ColorSensor and its end chip ColorSensorEnd
    /// </summary>
    public enum ChipKind
    {
        TiltSensor = 163,
        ColorSensor = 164,
        ColorSensorEnd = 234
    }

    /// <summary>
    /// Kind of NewColorSensor. No chip of the palette sets 165 and no dispatcher casts its dialog
    /// for it, and it lies in the container range 111-189 like the other sensors.
    /// </summary>
    public static class ChipSubKind
    {
        public const int CHIP_NEW_COLOR_SENSOR = 165;
    }
}
