/*
 * Describes a tenant organization with its industry, size ranges, contact details, address, logo
 * and coordinates.
 */
using Models.Utility.Constants;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Users
{
    public class Tenant : BaseModel<Guid>
    {
        public string? Name { get; set; }
        /// <summary>
        /// Industry has no declared column type, unlike the two size enums below, which are
        /// declared nvarchar(50); CustomOrganizationIndustry is a separate free-text value.
        /// </summary>
        public OrganizationIndustry Industry { get; set; }
        public string? CustomOrganizationIndustry { get; set; }
        [Column(TypeName = "nvarchar(50)")]
        public EmployeeRange NumberOfEmployees { get; set; }
        [Column(TypeName = "nvarchar(50)")]
        public ExpectedUserRange NumberOfUsers { get; set; }
        public string? Phone { get; set; }//fully formatted phone number including country code
        public string? Address { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? ZipCode { get; set; }
        public string? Country { get; set; }
        public string? CompanyWebsite { get; set; }
        public string? LogoImage { get; set; }
        public string? LogoImagePath { get; set; }
        public string? CountryCode { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
    }
}
