namespace Models.VM
{
    public class AppointmentVM
    {
        public long ReferId { get; set; }
        public Guid CustomerId { get; set; }
        /// <summary>
        /// This is a plain DateTime with no zone marked, so the caller sets what it means.
        /// </summary>
        public DateTime AppointmentDateTime { get; set; }
        public string? Notes { get; set; }
    }
}
