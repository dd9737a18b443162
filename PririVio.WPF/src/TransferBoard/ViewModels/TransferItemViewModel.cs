/*
 * Abstract bindable base for one row in a transfer list: it holds sizes, file name, two
 * description texts, state and a speed label, and each setter raises a change notification.
 * Setting either TransferdSize or TotalSize recomputes Percentage once both are known. CalcSpeed
 * is meant to be called repeatedly. Each call compares the current TransferdSize with the size and
 * time kept from the previous call, then formats the bytes-per-second rate as a GB/s, MB/s or KB/s
 * string.
 */
using PririVio.Model.Emun;
using PririVio.WPF.ViewModels;
using System;

namespace PririVio.TransferBoard.ViewModels
{
    public abstract class TransferItemViewModel : BindableBase
    {
        /// <summary>
        /// Binary units: 1024³, 1024² and 1024 bytes.
        /// </summary>
        const int GB = 1073741824;//定义GB的计算常量
        const int MB = 1048576;//定义MB的计算常量
        const int KB = 1024;//定义KB的计算常量
        public Guid TaskId { get; set; }
        public PririVio.Model.Emun.FileType fileType { get; set; }
        private long? totalSize;
        private long? transferdSize;
        private string fileName;
        private string desc1= "暂停中...";
        private string desc2 = "暂停中...";
        private double percentage;
        private TransferState transferState;
        private string speed = "0KB/s";
        /// <summary>
        /// Snapshot from the previous CalcSpeed call; together with lastUpdateTime it forms the
        /// baseline for the next rate.
        /// </summary>
        private long? lastUpdateSize;
        private DateTime? lastUpdateTime;

        public double Percentage
        {
            get => this.percentage;
            set
            {
                if (this.percentage != value)
                {
                    this.percentage = value;
                    
                    NotifyPropertyChanged("Percentage" );
                }
            }
        }

        public long? TransferdSize
        {
            get => this.transferdSize;
            set
            {
                if (this.transferdSize != value)
                { 
                    this.transferdSize = value;
                    NotifyPropertyChanged("TransferdSize");
                    CalcPercentage();
                }
            }
        }
        public long? TotalSize
        {
            get => this.totalSize;
            set
            {
                if (this.totalSize != value)
                {
                    this.totalSize = value;
                    NotifyPropertyChanged("TotalSize");
                    CalcPercentage();
                }
            }
        }
        public string FileName
        {
            get => fileName;
            set
            {
                fileName = value;
                NotifyPropertyChanged("FileName");
            }
        }
        public string Desc1
        {
            get => desc1;
            set
            {
                if (desc1 != value)
                {
                    desc1 = value;
                    NotifyPropertyChanged("Desc1");
                }
            }
        }
        public string Desc2
        {
            get => desc2;
            set
            {
                if (desc2 != value)
                {
                    desc2 = value;
                    NotifyPropertyChanged("Desc2");
                }

            }
        }
        public TransferState TransferState
        {
            get
            {
                return transferState;
            }
            set
            {
                if(value!= transferState)
                {
                    transferState = value;
                    NotifyPropertyChanged("TransferState");
                }
            }
        }

        private void CalcPercentage()
        {
            if(TotalSize.HasValue && TransferdSize.HasValue)
            {
                // Percentage is a fraction, not 0–100. For example, 512 of 2048 gives 0.25.
                this.Percentage = (double)TransferdSize.Value / (double)TotalSize.Value;
            }
        }

        public string Speed { get => speed; set
            {
                if (value!= speed)
                {
                    speed = value;
                    
                    NotifyPropertyChanged("Speed");
                }
                
            } }
        public int MyProperty { get; set; }
        /// <summary>
        /// Speed is computed only when a snapshot exists and is under 10 seconds old; otherwise the
        /// label keeps its old text and the snapshot is refreshed.
        /// </summary>
        internal void CalcSpeed()
        {
            // Returns before refreshing the snapshot. After a pause, the first call therefore
            // usually sees an old timestamp and only re-baselines.
            if (this.TransferState != TransferState.Doning)
            {
                this.Speed = "0KB/s";
                return;
            }
            if (this.TransferdSize.HasValue && lastUpdateSize.HasValue)
            {
                long? incrementCount = this.TransferdSize - lastUpdateSize;
                // If the size went backwards, the snapshot is cleared; DateTime.Now minus null is
                // then null, the comparison below is false, and no rate is computed.
                if (incrementCount < 0)
                {
                    lastUpdateSize = null;
                    lastUpdateTime = null;
                    this.Speed = $"0KB/s";
                }
                TimeSpan? diff = DateTime.Now - lastUpdateTime;
                if (diff< TimeSpan.FromSeconds(10))
                {
                    // Example: 3,145,728 bytes over 2 s gives 1,572,864 B/s. Divided by MB that is
                    // 1, so the label reads "1.5MB/s".
                    long countPerSecond = (long)((incrementCount / diff.Value.TotalSeconds));
                    if (countPerSecond / GB >= 1)
                    {
                        this.Speed = $"{Math.Round((double)(countPerSecond / 1024f / 1024f / 1024f), 2)}GB/s";
                    }
                    else if (countPerSecond / MB >= 1)
                    {
                        this.Speed = $"{Math.Round((double)(countPerSecond / 1024f / 1024f), 2)}MB/s";
                    } 
                    else if(countPerSecond / KB >= 1){
                        this.Speed = $"{Math.Round((double)(countPerSecond / 1024f), 2)}KB/s";
                    }
                    else
                    {
                        // Rates under 1024 bytes per second are shown as "0KB/s".
                        this.Speed = "0KB/s";
                    }

                }  
            }

            // Every call that gets this far becomes the baseline for the next call.
            lastUpdateSize = TransferdSize;
            lastUpdateTime = DateTime.Now;
        }
    }
}
