/*
 * Defines shared option sets for account type, custom field owners, date fields, size ranges,
 * industry, contact and language preferences, referral source, report format and referral status.
 * Several enums give explicit values starting at 1, so a default-initialized field of those types
 * holds 0, which is no named member. The other enums number from 0 in declaration order. Where
 * Display attributes appear, their labels repeat each member's identifier through nameof.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.Utility.Constants;

public enum AccountType
{
    SoloProfessional = 1,
    Organization = 2
}

public enum CustomFieldsTypes
{
    Entity = 1,
    Customer = 2,
    Individual = 3,
    Inbound = 4,
    Outbound = 5,
    Category = 6,
    Location = 7,
    LocationRequest = 8,
    CategoryRequest = 9,
    EntityRequest = 10,
    IndividualRequest = 11,
    SpecialityRequest = 12,
    Role = 13,
    Team = 14
}

public enum DateField
{
    DateOfInquiry,
    ReferralDate,
    CreatedDate
}

/// <summary>
/// EmployeeRange and ExpectedUserRange have identical members and values, so a value cast from one
/// to the other by number lands on the same-named member.
/// </summary>
public enum EmployeeRange
{
    OnlyMe = 1,
    OneToTen = 2,
    ElevenToFifty = 3,
    FiftyOneToTwoFifty = 4,
    MoreThanTwoFifty = 5
}

public enum ExpectedUserRange
{
    OnlyMe = 1,
    OneToTen = 2,
    ElevenToFifty = 3,
    FiftyOneToTwoFifty = 4,
    MoreThanTwoFifty = 5
}

public enum OrganizationIndustry
{
    HealthCare,
    Legal,
    Finance,
    Education,
    Tech,
    Other
}

public enum PreferredContact
{
    [Display(Name = nameof(Email))]
    Email = 1,

    [Display(Name = nameof(SMS))]
    SMS = 2
}

public enum PreferredLanguage
{
    [Display(Name = nameof(English))]
    English = 1,

    [Display(Name = nameof(Spanish))]
    Spanish = 2,

    [Display(Name = nameof(Mexican))]
    Mexican = 3,

    [Display(Name = nameof(French))]
    French = 4,

    [Display(Name = nameof(Russian))]
    Russian = 5,

    [Display(Name = nameof(German))]
    German = 6,

    [Display(Name = nameof(Chinese))]
    Chinese = 7,

    [Display(Name = nameof(Italian))]
    Italian = 8,

    [Display(Name = nameof(Arabic))]
    Arabic = 9,

    [Display(Name = nameof(Korean))]
    Korean = 10,

    [Display(Name = nameof(Portuguese))]
    Portuguese = 11,

    [Display(Name = nameof(Dutch))]
    Dutch = 12,

    /// <summary>
    /// nameof gives the bare identifier, so this label reads HaitianCreole, with no space.
    /// </summary>
    [Display(Name = nameof(HaitianCreole))]
    HaitianCreole = 13,

    [Display(Name = nameof(Urdu))]
    Urdu = 14,

    [Display(Name = nameof(Hindi))]
    Hindi = 15
}

public enum ReferralSourceType
{
    TeamCreated = 1,
    InboundReferral = 2
}

/// <summary>
/// With no explicit values PDF is 0, so an unset ReportFormat means PDF, just as an unset Status
/// means Referred.
/// </summary>
public enum ReportFormat
{
    [Display(Name = nameof(PDF))]
    PDF,

    [Display(Name = nameof(CSV))]
    CSV
}

public enum Status
{
    [Display(Name = nameof(Referred))]
    Referred,

    [Display(Name = nameof(NotReferred))]
    NotReferred
}

/// <summary>
/// The date range a report filter picks.
/// </summary>
public enum DateType
{
}
