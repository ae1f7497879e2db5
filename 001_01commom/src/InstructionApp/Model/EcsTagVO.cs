using System;

namespace InstructionApp.Model
{
    /// <summary>
    /// ReadTag deserializes into this type; TagValue stays a string whatever TagType says, so
    /// convert it using TagType.
    /// </summary>
    [Serializable]
    public class EcsTagVO 
    {

        /// <summary>
        /// tag名
        /// </summary>
        public string TagName { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public EnumTagType TagType { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string TagValue { get; set; }

        /// <summary>
        /// 采集时间
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// 质量
        /// </summary>
        public EnumTagQuality CommQuality { get; set; }


    }
}
