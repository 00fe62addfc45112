/*
 * Records a row that links a required customer to several users, an assigned user entity, an
 * optional address and an optional tenant. It also carries free-text notes, an integer path type,
 * path order and status, and an acceptance date. Only the customer and address keys carry
 * ForeignKey attributes. The other Id properties each pair with a navigation whose name plus Id
 * matches the key, which EF Core links by convention.
 */
using Models.DB.Users;
using Models.DB.Clients;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB
{
    public class InOutBound : BaseModel<long>
    {
        #region Foreign Keys

        [ForeignKey("Customer")]
        public Guid CustomerId { get; set; }
        public Customer? Customer { get; set; }

        [ForeignKey("ReferToAddress")]
        public long? ReferToAddressId { get; set; }
        public EntityAddress? ReferToAddress { get; set; }
        /// <summary>
        /// GroupId is a plain Guid with no linked entity.
        /// </summary>
        public Guid GroupId { get; set; }
        public string? ReferToId { get; set; }
        public User? ReferTo { get; set; }
        public string? ReferById { get; set; }
        public User? ReferBy { get; set; }
        public string? ParentEntityId { get; set; }
        public User? ParentEntity { get; set; }
        public long? AssignToId { get; set; }
        public UserEntity? AssignTo { get; set; }
        public string? CreatedById { get; set; }
        public User? CreatedBy { get; set; }
        public Guid? TenantId { get; set; }
        public Tenant? Tenant { get; set; }
        #endregion
        public string? CustomerNotes { get; set; }
        public string? Notes { get; set; }
        public string? RejectionNotes { get; set; }
        public int PathType { get; set; }
        public int PathOrder { get; set; } = 0;
        public DateTime? AcceptanceDate { get; set; }
        public bool IsReinitiate { get; set; } = false;
        public int Status { get; set; } = 0;
    }
}
