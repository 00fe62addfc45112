/*
 * Four enums list column keys for category requests, customer profiles, entity reports and entity
 * requests, and each member carries a Display attribute whose Name is the string read from that
 * attribute. Most names match their member, but some do not: PreferredMedium maps to
 * "PreferredContact", and InquiryDate maps to "Inquiry_Date". CreatedBy maps to "Created_By" in
 * customer profiles but to "CreatedBy" in entity reports. Code that compares against these strings
 * must therefore use the Display name rather than the member name. Values are implicit and count
 * from 0 in declaration order, so inserting or reordering members renumbers every member after it.
 */
using System.ComponentModel.DataAnnotations;

public enum CategoryRequestColumns
{
    [Display(Name = "Name")]
    Name,
    [Display(Name = "Sender_Name")]
    Sender_Name,
    [Display(Name = "Status")]
    Status
}

public enum CustomerProfileColumns
{
    [Display(Name = "Name")]
    Name,
    [Display(Name = "Email")]
    Email,
    [Display(Name = "Phone")]
    Phone,
    [Display(Name = "Address")]
    Address,
    [Display(Name = "Gender")]
    Gender,
    [Display(Name = "PreferredLanguage")]
    PreferredLanguage,
    [Display(Name = "PreferredContact")]
    PreferredMedium,
    [Display(Name = "Inquiry_Date")]
    InquiryDate,
    [Display(Name = "ServiceIndustry")]
    ServiceIndustry,
    [Display(Name = "ServiceSpecialty")]
    ServiceSpecialty,
    [Display(Name = "InquiryDetails")]
    InquiryDetails,

    [Display(Name = "Created_By")]
    CreatedBy,
    [Display(Name = "Created_At")]
    CreatedAt,
    [Display(Name = "ReferralSource")]
    ReferralSource
}

public enum EntityReportColumns
{
    [Display(Name = "Name")]
    Name,
    [Display(Name = "Email")]
    Email,
    [Display(Name = "Phone")]
    Phone,
    [Display(Name = "Entity")]
    Entity,
   [Display(Name = "Addressline1")]
   Addressline1,
    [Display(Name = "EntityServiceProviders")]
    EntityServiceProviders,
    [Display(Name = "Ratings")]
    Ratings,
    [Display(Name = "Category")]
    Category,
    [Display(Name = "CreatedBy")]
    CreatedBy,
    [Display(Name = "Created_At")]
    CreatedAt,
    [Display(Name = "EntitySpecialties")]
    EntitySpecialties,
    [Display(Name = "Status")]
    Status,
    [Display(Name = "City")]
    City,
    [Display(Name = "State")]
    State,
    [Display(Name = "County")]
    County,
}

public enum EntityRequestColumns
{
    [Display(Name = "Name")]
    Name,
    [Display(Name = "Entity_Email")]
    Entity_Email,
    [Display(Name = "Entity_Phone")]
    Entity_Phone,
    [Display(Name = "Entity_Address")]
    Entity_Address,
    [Display(Name = "Sender_Name")]
    Sender_Name,
    [Display(Name = "Status")]
    Status,
}
