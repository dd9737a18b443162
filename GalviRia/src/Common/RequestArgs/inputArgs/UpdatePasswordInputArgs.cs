/*
 * Holds a mobile number and the new password string under data.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class UpdatePasswordInputArgs : BaseInputArgs
    {
        public UpdatePasswordInfo data { get; set; }
    }

    public class UpdatePasswordInfo
    {
        public string mobile { get; set; }

        public string newPassword { get; set; }
    }
}
