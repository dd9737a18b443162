using PririVio.Model.Emun;
using System;

namespace PririVio.Model.DBModels
{
    /// <summary>
    /// Remembers recently used upload paths. Type may be null.
    /// </summary>
    public class UploadPathCache : BaseEntityModel
    {
        public string Path { get; set; }
        public UploadPathType? Type { get; set; }
    }
}
