namespace InstructionApp.Model
{
    /// <summary>
    /// Bad is 0, so an unset or defaulted value reads as a failed connection.
    /// </summary>
    public enum EnumTagQuality
    {
        /// <summary>
        /// 连接失败
        /// </summary>
        Bad = 0,
        /// <summary>
        /// 连接正常
        /// </summary>
        Good = 1
    }
}
