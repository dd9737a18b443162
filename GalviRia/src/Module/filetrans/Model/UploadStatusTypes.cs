using System;
using System.ComponentModel;

namespace GalviRia.Module.filetrans.Model
{
    /// <summary>
    /// 上传状态（传输列表显示其说明）
    /// </summary>
    public enum FileUploadStatus
    {
        [Description("")]
        NoException,
        [Description("文件不存在")]
        FileNoExist,
        [Description("文件不存在")]
        FileNotExist,
        [Description("文件名为空")]
        FileNameIsEmpty,
        [Description("文件读取失败")]
        FileReadFaild,
        [Description("文件过大")]
        FileSizeTooBig,
        [Description("文件没有扩展名")]
        HaveNoExetention,
        [Description("文件已锁定")]
        IsLocked,
        [Description("文件不能上传新版本")]
        FileNoNewVersionUpload,
        [Description("网络异常")]
        WebException,
        [Description("上传失败")]
        OtherException,
        [Description("没有上传文件的权限")]
        OtherException1,
        [Description("上传失败，请重试")]
        OtherException2
    }

    /// <summary>
    /// 上传状态变化
    /// </summary>
    public class UploadFileSatusEventArgs : EventArgs
    {
        public FileUploadStatus FileUploadStatus;
        public string DataGridViewRowTip;
    }

    /// <summary>
    /// 上传速度
    /// </summary>
    public class UploadFileSpeedEventArgs : EventArgs
    {
        public string Speed;
    }

    /// <summary>
    /// 传输完成的记录
    /// </summary>
    public class LoadTransRecordEventArgs : EventArgs
    {
        public string FileName;
        public string TransType;
        public string FileTransRecordId;
        public string DocSource;
    }
}
