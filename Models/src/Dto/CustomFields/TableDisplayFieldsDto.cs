/*
 * Table payload pairing column definitions with rows of any type. Both lists start empty, so items
 * can be added without null checks.
 */
using Models.DB.CustomFields;

namespace Models.Dto.CustomFields
{
    public class TableDisplayFieldsDto<T>
    {
        public TableDisplayFieldsDto()
        {
            Columns = new List<TableDisplayFieldsColumnDto>();
            Data = new List<T>();
        }
        public List<TableDisplayFieldsColumnDto> Columns { get; set; }
        public List<T> Data { get; set; }
    }
    public class TableDisplayFieldsColumnDto
    {
        public TableDisplayFieldsColumnDto()
        {
            // Columns are sortable unless this is turned off, while FilterBy and IsDefault start
            // false.
            Sortable = true;
        }
        public long Id { get; set; }
        public string Label { get; set; }
        public string Key { get; set; }
        public bool Sortable { get; set; }
        public bool FilterBy { get; set; }
        public bool IsDefault { get; set; }
    }
}
