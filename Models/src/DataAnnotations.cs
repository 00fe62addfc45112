using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// Explicit values from 1, so a default 0 matches no member and reads as "not set".
/// </summary>
public enum Entity_RequestType
{
    Location = 1,
    Category = 2,
    Entity = 3,
    Individual = 4,
    Speciality = 5,
}

/// <summary>
/// Starts at 1, so default(Entity_Types) is not a valid type.
/// </summary>
public enum Entity_Types
{
    Individual = 1,
    Entity = 2
}

/// <summary>
/// Each Display name comes from nameof, so it is the member's own name; renaming a member changes
/// the label shown.
/// </summary>
public enum ServiceProviderRequestColumns
{
    [Display(Name = nameof(Name))]
    Name,

    [Display(Name = nameof(Email))]
    Email,

    [Display(Name = nameof(Phone))]
    Phone,

    [Display(Name = nameof(Address))]
    Address,

    [Display(Name = nameof(Sender_Name))]
    Sender_Name,

    [Display(Name = nameof(Status))]
    Status,
}

public enum SpecialityRequestColumns
{
    [Display(Name = nameof(Name))]
    Name,

    [Display(Name = nameof(Speciality))]
    Speciality,

    [Display(Name = nameof(Sender_Name))]
    Sender_Name,

    [Display(Name = nameof(Status))]
    Status,
}

/// <summary>
/// nameof yields only the final identifier, so these labels are the SurveyReportDto property
/// names; renaming one of those properties changes the label here.
/// </summary>
public enum SurveyReportColumns
{
    [Display(Name = nameof(Models.Dto.Reports.SurveyReportDto.CustomerName))]
    CustomerName,

    [Display(Name = nameof(Models.Dto.Reports.SurveyReportDto.Provider))]
    Provider,

    [Display(Name = nameof(Models.Dto.Reports.SurveyReportDto.Reviews))]
    Reviews,

    [Display(Name = nameof(Models.Dto.Reports.SurveyReportDto.Created_at))]
    Created_at
}

/// <summary>
/// Entries point at properties of the inbound report row, InboundDto. Only the last identifier
/// becomes the label.
/// </summary>
public enum InOutBoundReferralsColumns
{
    [Display(Name = nameof(Models.Dto.InboundDto.Assigned_To_Id))]
    Assigned_To_Id,

    [Display(Name = nameof(Models.Dto.InboundDto.Assigned_to))]
    Assigned_to,

    [Display(Name = nameof(Models.Dto.InboundDto.CustomerId))]
    CustomerId,

    [Display(Name = nameof(Models.Dto.InboundDto.Date))]
    Date,

    [Display(Name = nameof(Models.Dto.InboundDto.Expiration))]
    Expiration,

    [Display(Name = nameof(Models.Dto.InboundDto.Id))]
    Id,

    [Display(Name = nameof(Models.Dto.InboundDto.Name))]
    Name,

    [Display(Name = nameof(Models.Dto.InboundDto.Note))]
    Note,

    [Display(Name = nameof(Models.Dto.InboundDto.Referred_by))]
    Referred_by,

    [Display(Name = nameof(Models.Dto.InboundDto.Status))]
    Status,
}

/// <summary>
/// Labels follow the ServiceCategoryDto property names through nameof and change with them.
/// </summary>
public enum ServiceCategoryColumns
{
    [Display(Name = nameof(Models.Dto.Reports.ServiceCategoryDto.Name))]
    Name,

    [Display(Name = nameof(Models.Dto.Reports.ServiceCategoryDto.Specialties))]
    Specialties,

    [Display(Name = nameof(Models.Dto.Reports.ServiceCategoryDto.Created_at))]
    Created_at,

    [Display(Name = nameof(Models.Dto.Reports.ServiceCategoryDto.Created_by))]
    Created_by,
}

/// <summary>
/// Labels follow the ServiceLocationDto property names through nameof.
/// </summary>
public enum ServiceLocationColumns
{
    [Display(Name = nameof(Models.Dto.Reports.ServiceLocationDto.City))]
    City,

    [Display(Name = nameof(Models.Dto.Reports.ServiceLocationDto.State))]
    State,

    [Display(Name = nameof(Models.Dto.Reports.ServiceLocationDto.County))]
    County,

    [Display(Name = nameof(Models.Dto.Reports.ServiceLocationDto.Location))]
    Location,

    [Display(Name = nameof(Models.Dto.Reports.ServiceLocationDto.Created_at))]
    Created_at,

    [Display(Name = nameof(Models.Dto.Reports.ServiceLocationDto.Created_by))]
    Created_by,
}
