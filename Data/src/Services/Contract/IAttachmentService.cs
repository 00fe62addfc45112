using Models.DB;

namespace Data.Services.Contract
{
    public interface IAttachmentService
    {
        /// <summary>
        /// Adds the attachment to the request's unit of work; it is stored with the next save.
        /// </summary>
        Task Add(Attachments attachment);
    }
}
