/*
 * Contract for storing a new appointment from its view model.
 */
using Models.VM;

namespace Data.Services.Contract
{
    public interface IAppointmentService
    {
        Task<bool> Add(AppointmentVM vm);
    }
}
