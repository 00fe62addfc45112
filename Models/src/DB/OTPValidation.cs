
/*
 * An OTP record whose expiry defaults to five minutes after each instance is constructed.
 */
namespace Models.DB
{
    public class OTPValidation : BaseModel<int>
    {
        public required string OTP { get; set; }
        public int Type { get; set; }
        public string? Data { get; set; }
        public DateTime ExpiryDate { get; set; } = DateTime.UtcNow.AddMinutes(5);
    }
}
