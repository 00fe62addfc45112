/*
 * Shapes request data in three forms. RequestDto keeps the payload as JSON text with nullable note
 * ids, and EntityRequestKPIDto counts pending requests of each kind. EntityRequestDto carries the
 * payload as an untyped object alongside notes and a nested chain from the requesting user entity
 * to its user.
 */
namespace Models.Dto;

public class RequestDto
{
    public int Id { get; set; }
    public int RequestType { get; set; }
    public int Status { get; set; }
    /// <summary>
    /// Request payload as JSON text; this type does no parsing of it.
    /// </summary>
    public string JsonObj { get; set; }
    public long? NotesId { get; set; }
    public VM.NotesVM? Notes { get; set; }
    public long? RejectionNotesId { get; set; }
    public VM.NotesVM? RejectionNotes { get; set; }
    public int UserEntityId { get; set; }
    public DateTime Created_at { get; set; }
}

public class EntityRequestKPIDto
{
    public int TotalLocationPendingRequest { get; set; }
    public int TotalCategoryPendingRequest { get; set; }
    public int TotalEntityPendingRequest { get; set; }
    public int TotalOrganizationPendingRequest { get; set; }
    public int TotalSpecialtyPendingRequest { get; set; }
}

public class EntityRequestDto
{
    public int Id { get; set; }
    public int RequestType { get; set; }
    public int Status { get; set; }
    /// <summary>
    /// Typed only as object, so System.Text.Json writes whatever runtime type is assigned.
    /// </summary>
    public object Obj { get; set; }
    public object EnumStatusModel { get; set; }
    public VM.NotesVM Notes { get; set; }
    public VM.NotesVM RejectionNotes { get; set; }
    /// <summary>
    /// Creation time as an already formatted string, unlike the DateTime kept in RequestDto.
    /// </summary>
    public string Created_at { get; set; }

    public long UserEntityId { get; set; }
    public virtual Request_UserEntityDto UserEntity { get; set; }

}
/// <summary>
/// Trimmed view of the requesting entity with address, contact and rating, plus the linked user's
/// names and email.
/// </summary>
public class Request_UserEntityDto 
{
    public long Id { get; set; }
    public required string AddressLine1 { get; set; }
    public string? AddressLine2 { get; set; }
    public int Rating { get; set; }
    public required string CountryCode { get; set; } 
    public required string Phone { get; set; } 
    public required string EntityId { get; set; }
    public required string NetworkId { get; set; }
    public Request_UserDto Entity { get; set; }
}

public class Request_UserDto 
{
    public string? Id { get; set; }
    public required string FirstName { get; set; }
    public required string LastName { get; set; }
    public required string Email { get; set; }

}
