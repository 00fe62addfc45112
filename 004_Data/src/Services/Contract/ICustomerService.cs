namespace Data.Services.Contract
{
    /// <summary>
    /// The customers of an account.
    /// </summary>
    public interface ICustomerService
    {
        int Count(string userId);
    }
}
