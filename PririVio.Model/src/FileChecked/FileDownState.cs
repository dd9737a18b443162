using System;

namespace PririVio.Model.FileChecked
{
    /// <summary>
    /// Outcome flags of one file download. All start false; which combinations are valid is not
    /// enforced here.
    /// </summary>
    public class FileDownState
    {
        public bool IsCancel { get; set; } = false;
        public bool IsSucess { get;set; } =false;
        public bool Exception { get; set; }=false;
    }
}
