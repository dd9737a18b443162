using System;
using PririVio.Model.Emun;
using PririVio.TransferBoard.ViewModels;

namespace PririVio.WPF.ViewModels
{
    /// <summary>
    /// 已完成列表中的一项
    /// </summary>
    public class FinishedItemViewModel : TransferItemViewModel
    {
        public DateTime CreateTime { get; set; }

        public TaskType Type { get; set; }
    }
}
