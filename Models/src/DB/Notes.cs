/*
 * Stores one note with an integer type. UserId and CreatedById are both required and both point
 * into the User table, so each note has two user links of its own. The user entity and customer
 * links are optional.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB
{
    public class Notes : BaseModel<long>
    {
        public required string Note { get; set; }
        public required int NoteType { get; set; }

        [ForeignKey("UserEntity")]
        public long? UserEntityId { get; set; }
        public UserEntity? UserEntity { get; set; }

        [ForeignKey("Customer")]
        public Guid? CustomerId { get; set; }
        public Customer? Customer { get; set; }

        [ForeignKey("User")]
        public required string UserId { get; set; }
        public User? User { get; set; }

        [ForeignKey("CreatedBy")]
        public required string CreatedById { get; set; }
        public User? CreatedBy { get; set; }


    }
}
