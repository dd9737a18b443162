namespace GalviRia.Common {
    /// <summary>
    /// Server result codes are compared as strings. Note that success is "0" despite the field name
    /// S200, and some codes are negative, such as "-21022" and "-501".
    /// </summary>
    public class ServerResultStatus {
        /// <summary>
        /// 成功的表现1
        /// </summary>
        public static string S200 = "0";
        /// <summary>
        /// 参数缺失
        /// </summary>
        public static string S201 = "201";
        /// <summary>
        /// 系统忙
        /// </summary>
        public static string S202 = "202";
        /// <summary>
        /// 操作过期
        /// </summary>
        public static string S203 = "203";
        /// <summary>
        /// 数据信息不存在
        /// </summary>
        public static string S204 = "204";
        /// <summary>
        /// 账号密码错误
        /// </summary>
        public static string S205 = "205";
        /// <summary>
        /// 账号冲突
        /// </summary>
        public static string S206 = "206";
        /// <summary>
        /// 取消登录
        /// </summary>
        public static string S21022 = "-21022";

        /// <summary>
        /// 上次下载未成功
        /// </summary>
        public static string S301="301";
        /// <summary>
        /// 服务器未知错误
        /// </summary>
        public static string S501 = "-501";

        /// <summary>
        /// 操作成功
        /// </summary>
        public static string OP_Success = "success";
        /// <summary>
        /// 操作失败
        /// </summary>
        public static string OP_Failed = "failed";
        /// <summary>
        /// 取消操作
        /// </summary>
        public static string OP_Cancel = "cancel";


    }
}
