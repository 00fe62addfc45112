/*
 * Describes one referral for a customer between a referring and a receiving party, taking its key
 * from BaseModel<long>. Ids marked required must be given at construction, while the matching
 * navigation objects are optional and may stay null. IsReinitiate starts false, and Status is kept
 * as an int next to an untyped status description.
 */
using Models.VM;
using System.ComponentModel.DataAnnotations;

namespace Models.Dto;

public class InOutBoundDto : BaseModel<long>
{
    public required Guid CustomerId { get; set; }
    public Clients.CustomerDto? Customer { get; set; }
    public long? AssignToId { get; set; }
    public string? AssignToName { get; set; }

    public required string ReferToId { get; set; }
    public User.UserReferDto? ReferTo { get; set; }

    public required string ReferById { get; set; }
    public User.UserReferDto? ReferBy { get; set; }
    public long? ReferToAddressId { get; set; }
    public User.EntityAddressDto? ReferToAddress { get; set; }
    public bool IsReinitiate { get; set; }= false;
    public Guid GroupId { get; set; }
    public int BoundType { get; set; }
    public string? Notes { get; set; }
    public string? RejectionNotes { get; set; }
    public int Status { get; set; }
    public object? EnumStatusModel { get; set; }

}
