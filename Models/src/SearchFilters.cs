/*
 * Names the fields a search can target for each list: team, customer profiles, categories,
 * locations, entities, roles, inbound and outbound referrals, and requests. Every enum here starts
 * with All, which has no explicit value, so All is 0 and is each enum's default.
 */
using System.ComponentModel.DataAnnotations;

namespace Models;

public enum TeamSearchFilter
{
    All,
    User,
    Email,
    Role,
    Access,
    Status
}

public enum CustomerProfileSearchFilter
{
    All,
    CustomerName,
    Phone,
    Email,
    ReferralSource,
    ServiceSpecialty,
    ServiceIndustry,
    PrefLanguage,
    PrefMedium,
    Address,
    CreatedBy,
}

public enum CategorySearchFilter
{
    All,
    CategoryName,
    Specialties,
    CreatedBy
}

public enum ServiceLocationSearchFilter
{
    All,
    CityState,
    Location,
    CreatedBy,
    CreatedDate
}

public enum EntitySPSearchFilter
{
    All,
    Name,
    Category
}

public enum RoleSearchFilter
{
    All,
    RoleName,
    Access
}

public enum InboundReferralSearchFilter
{
    All,
    CustomerName,
    ReferredBy,
    Note,
}

public enum OutboundReferralSearchFilter
{
    All,
    CustomerName,
    ReferredTo,
}

public enum RequestFilter
{
    All,
    Name,
    Status
}
