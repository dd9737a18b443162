using PririVio.Model.Emun;

namespace PririVio.Model.DataModels
{
    /// <summary>
    /// 快捷键触发激活消息数据模型
    /// </summary>
    public class HotKeyActivate
    {
        /// <summary>
        /// Carries the id of the hot key that fired.
        /// </summary>
        public HotKeyActivate(int hotKeyId)
        {
            HotKeyId = hotKeyId;
        }

        public int HotKeyId { get; set; }
    }
}
