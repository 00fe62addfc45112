using Microsoft.AspNetCore.Http;

namespace Models.VM
{
    public class ProfileImgVM
    {
        public IFormFile? Photo { get; set; }
    }

    public class ProfileCoverVM
    {
        public int CoverPhoto { get; set; }
    }
}
