namespace Instruction_frant.config.HttpConfig
{
    /// <summary>
    /// API统一结果数据结构
    /// </summary>
    /// <typeparam name="T">包含的具体数据类型</typeparam>
    public class TorlaVoResult<T>
    {
        /// <summary>
        /// Success is 1, unlike ResponseCode.success (200); compare Code against this constant.
        /// </summary>
        public const int SuccessCode = 1;

        /// <summary>
        /// 响应数据
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// 获取或设置消息描述
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 获取或设置业务码。用于后端区分当前是正常流程还是异常流程。
        /// </summary>
        public int Code { get; set; }


        /// <summary>
        /// 创建一个表示成功的响应结果
        /// </summary>
        /// <param name="data">返回数据</param>
        /// <param name="message">结果描述</param>
        /// <returns></returns>
        public static TorlaVoResult<T> Successed(T data, string message = "")
        {
            // message defaults to an empty string, never null, when omitted.
            return new TorlaVoResult<T> { Code = SuccessCode, Message = message, Data = data };
        }

        /// <summary>
        /// 创建一个表示失败的响应结果
        /// </summary>
        /// <param name="code">响应代码</param>
        /// <param name="message">结果描述</param>
        /// <returns></returns>
        public static TorlaVoResult<T> Failed(int code, string message)
        {
            // Data is default(T), null for reference types; check Code rather than Data to detect
            // failure.
            return new TorlaVoResult<T> { Code = code, Message = message, Data = default(T) };
        }
    }
}
