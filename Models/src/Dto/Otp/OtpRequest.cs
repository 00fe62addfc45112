/*
 * Request bodies for sending and verifying an OTP, using the same target and type enums as
 * OtpCode. The code defaults to empty.
 */
using Models.Utility.Constants;

namespace Models.Dto.Otp
{
    public class SendOtpRequest
    {
        public OtpTargetType TargetType { get; set; }
        public OtpType OtpType { get; set; }
    }

    public class VerifyOtpRequest
    {
        public string OtpCode { get; set; } = string.Empty;
        public OtpTargetType TargetType { get; set; }
        public OtpType OtpType { get; set; }
    }
}
