using Models.Dto.Reports; // For BaseReport
using System.Collections.Generic; // For List<T>

namespace Models.Dto.Reports
{
    public class NetworkRequestReport : BaseReport
    {
        /// <summary>
        /// Each list starts empty rather than null, so a report with no rows still serializes its
        /// four lists as empty arrays.
        /// </summary>
        public List<EntityRequestDto> EntityRequestData { get; set; } = new List<EntityRequestDto>();
        /// <summary>
        /// This list holds a type whose name has no underscore after "Entity", unlike the
        /// Entity_RequestDto declared in this file.
        /// </summary>
        public List<Service_ProviderRequestDto> ServiceProviderRequestData { get; set; } = new List<Service_ProviderRequestDto>();
        public List<Category_RequestDto> CategoryRequestData { get; set; } = new List<Category_RequestDto>();
        public List<Speciality_RequestDto> SpecialityRequestData { get; set; } = new List<Speciality_RequestDto>();
    }

    /// <summary>
    /// Strings come already resolved for display, so status arrives as text rather than as the
    /// numeric Status code the entity request stores.
    /// </summary>
    public class Entity_RequestDto
    {
        public string Name { get; set; }  // Entity name
        public string Entity_email { get; set; } // Email of the entity  
        public string Entity_phone { get; set; } // Phone number of the entity  
        public string Entity_address { get; set; } // Address of the entity
        public string Sender_name { get; set; } // Name of the sender (Creator of the request)  
        /// <summary>
        /// Only the three listed values are expected, and nothing here enforces them.
        /// </summary>
        public string Status { get; set; } // "Accepted", "Rejected", or "Pending"  
    }

    public class Category_RequestDto
    {
        public string Name { get; set; } // Name of the category  
        public string Sender_name { get; set; } // Name of the person who sent the request  
        public string Status { get; set; } // "Accepted", "Rejected", or "Pending"  
    }

    public class Speciality_RequestDto
    {
        /// <summary>
        /// Holds the parent category name, while Speciality holds the specialty itself.
        /// </summary>
        public string Name { get; set; } // Name of the category  
        public string Speciality { get; set; } // Name of the speciality  
        public string Sender_name { get; set; } // Name of the person who sent the request  
        public string Status { get; set; } // "Accepted", "Rejected", or "Pending"  
    }
}
