/*
 * Exposes the web root and JSON file paths, a state list, and city, state and county lookups by
 * id.
 */
using Models.VM;

namespace Data.Utility.Helpers;

public interface ICityStateCountiesHelper
{
    string WebRootPath { get; }
    string CityStateCountyJsonFilePath { get; }
    List<State> StatesList { get; }
    City GetCityById(int cityId);
    State GetStateById(int stateId);
    /// <summary>
    /// A county is found by its id within a given state, so both ids are needed.
    /// </summary>
    County GetCountyByStateIdAndCountyId(int stateId, int countyId);
}
