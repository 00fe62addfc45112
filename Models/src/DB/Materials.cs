/*
 * Describes a stored file by its path, name and extension, with optional links to a user entity, a
 * user and a customer. CreatedBy is a required plain string, not a key into User.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB
{
    public class Materials : BaseModel<long>
    {
        /// <summary>
        /// The required keyword makes every object initializer set these four strings.
        /// </summary>
        public required string Path { get; set; }
        public required string CreatedBy { get; set; }
        public required string FileExtension { get; set; }
        public required string Name { get; set; }
        public string? Description { get; set; }
        [ForeignKey("UserEntity")]
        public long? UserEntityId { get; set; }
        public UserEntity? UserEntity { get; set; }

        [ForeignKey("User")]
        public string? UserId { get; set; }
        public User? User { get; set; }

        [ForeignKey("Customer")]
        public Guid? CustomerId { get; set; }
        public Customer? Customer { get; set; }
    }
}
