/*
 * Declares one async add of a visit from a view model.
 */
using System.Threading.Tasks;
using Models.VM;

namespace Data.Services.Contract
{
    public interface IVisitService
    {
        Task<bool> Add(VisitVM vm);
    }
}
