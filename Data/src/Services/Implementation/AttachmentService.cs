/*
 * Stages an attachment in the injected context's change tracker without saving it. Nothing reaches
 * the database until that context saves.
 */
using Data.Services.Contract;
using Database;
using Models.DB;

namespace Data.Services.Implementation
{
    public class AttachmentService : IAttachmentService
    {
        private readonly ApplicationDbContext context;

        public AttachmentService(ApplicationDbContext context)
        {
            this.context = context;
        }

        public async Task Add(Attachments attachment) => await context.Attachments.AddAsync(attachment);
    }
}
