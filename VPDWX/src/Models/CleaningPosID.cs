namespace VPDWX.Models
{
    /// <summary>
    /// 水洗い治具位置型定義
    /// </summary>
    public enum CleaningPosID
    {
        /// <summary>Rotary function component front
        /// </summary>
        ROTATY_FRONT = 0,
        /// <summary>Rotary function component rear
        /// </summary>
        ROTATY_REAR,
        /// <summary>Rotary function component reverse
        /// </summary>
        ROTATY_REVERSE,
        /// <summary>Spindle unit
        /// </summary>
        SPINDLE,
        /// <summary>Barcode reading sensor
        /// </summary>
        BARCODE_SENSOR,
        /// <summary>Disk unit
        /// </summary>
        DISC_CHANGER,

        // 以下 Ver 2.0.0
        /// <summary>Revolving processing part: front side and dummy pin tool
        /// </summary>
        ROTARY_FRONT_SIDE_AND_DUMMY_PIN,
        /// <summary>Revolving processing part: back side and ATC
        /// </summary>
        ROTARY_BACK_SIDE_AND_ATC
    }
}
