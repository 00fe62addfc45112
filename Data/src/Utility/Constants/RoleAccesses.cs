using Models.VM;

namespace Data.Utility.Constants
{
    /// <summary>
    /// The access areas a role's rights are given for; RoleAccess.AccessId is the Id of one of them.
    /// </summary>
    public static class RoleAccesses
    {
        public static readonly IReadOnlyList<RoleAccessesVM> RoleAccessList = new List<RoleAccessesVM>
        {
            new() { Id = 1, Name = "Customers" },
            new() { Id = 2, Name = "Referrals" },
            new() { Id = 3, Name = "Network" },
            new() { Id = 4, Name = "Reports" },
            new() { Id = 5, Name = "Notes" },
            new() { Id = 6, Name = "Team" }
        };
    }
}
