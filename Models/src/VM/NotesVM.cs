namespace Models.VM
{
    public class NotesVM
    {
        public required string Note { get; set; }
        /// <summary>
        /// NoteType is a bare int with no enum, so any number binds.
        /// </summary>
        public int NoteType { get; set; }
    }

    public class NotesEntityVM : NotesVM
    {
        public required string EntityId { get; set; }
    }

    public class NotesCustomerVM : NotesVM
    {
        public Guid CustomerId { get; set; }
    }
}
