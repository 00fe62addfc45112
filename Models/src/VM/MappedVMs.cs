namespace Models.VM
{
    // Shapes the mapper registers or the contracts name that no job reads yet.
    public class CategoriesVM { }
    public class LocationVM { }
    public class SpecialtyVM { }
    public class CustomerVM { }
    public class CustomFieldVM { }
    public class CustomFieldActiveVM { }
    public class MaterialVM { }
}
