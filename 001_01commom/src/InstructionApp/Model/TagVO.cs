/*
 * Serializable snapshot of one tag: its name, group, device, driver, data type, value as text,
 * address, timestamp and connection quality.
 */
namespace InstructionApp.Model
{
    [Serializable]
    public class TagVO
    {
        public string TagName { get; set; }
        public string GroupName { get; set; }
        public string DeviceName { get; set; }
        public string DriverName { get; set; }
        public EnumTagType TagType { get; set; }
        public string TagValue { get; set; }
        public string TagAddress { get; set; }
        public DateTime TimeStamp { get; set; }
        public EnumTagQuality CommQuality { get; set; }

        /// <summary>
        /// Leaves every property at its default, so TimeStamp stays DateTime.MinValue until it is
        /// set.
        /// </summary>
        public TagVO() { }
        public TagVO(string tagName, string groupName, string deviceName, string driverName, EnumTagType tagType, string tagValue, string tagAddress,EnumTagQuality quality)
        {
            this.TagName = tagName;
            this.GroupName = groupName;
            this.DeviceName = deviceName;
            this.DriverName = driverName;
            this.TagType = tagType;
            this.TagValue = tagValue;
            this.TagAddress = tagAddress;
            // Uses the local clock at construction; no parameter supplies the time.
            this.TimeStamp = DateTime.Now;
            this.CommQuality = quality;
        }
    }


}
