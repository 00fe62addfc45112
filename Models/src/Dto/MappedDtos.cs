namespace Models.Dto
{
    // Shapes the mapper registers or the contracts name that no job reads yet.
    public class SettingsDto { }
    public class OrganizationDto { }
    public class Me { }
    public class TeamDto { }
    public class EmergencyContactDto { }
    public class CategoriesReferralDto { }
    public class SpecialtyReferralDto { }
    public class UserListSimpleResponse { }
}
