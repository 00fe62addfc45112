/*
 * Maps the appointment view model to an Appointment entity and saves it at once through the
 * injected context. Mapper comes from the current request's services, so this must run inside a
 * request.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Database;
using Models.DB.Customers;
using Models.VM;

namespace Data.Services.Implementation
{
    public class AppointmentService : BaseService, IAppointmentService
    {
        private readonly ApplicationDbContext context;

        public AppointmentService(ApplicationDbContext context)
        {
            this.context = context;
        }

        public async Task<bool> Add(AppointmentVM vm)
        {
            context.Appointments.Add(Mapper.Map<Appointment>(vm));
            // True only when at least one row was written.
            return await context.SaveChangesAsync() > 0;
        }
    }
}
