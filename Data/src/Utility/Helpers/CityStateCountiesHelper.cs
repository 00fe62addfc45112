/*
 * Answers state, county and city lookups by id from a JSON file in the web root that holds a list
 * of states, each with its counties and their cities. StatesList reads and deserializes the whole
 * file on every access, so each lookup does its own file read and nothing is cached. A JSON null
 * yields an empty list.
 */
using Microsoft.AspNetCore.Hosting;
using Models.VM;
using Newtonsoft.Json;

namespace Data.Utility.Helpers
{
    public class CityStateCountiesHelper : ICityStateCountiesHelper
    {
        private readonly IWebHostEnvironment _webHostEnvironment;

        public CityStateCountiesHelper(IWebHostEnvironment env)
        {
            _webHostEnvironment = env;
        }

        public string WebRootPath => _webHostEnvironment.WebRootPath;

        public string CityStateCountyJsonFilePath => Path.Combine(_webHostEnvironment.WebRootPath, "us countries.json");

        public List<State> StatesList =>
        JsonConvert.DeserializeObject<List<State>>(File.ReadAllText(CityStateCountyJsonFilePath)) ?? new List<State>();

        public City? GetCityById(int cityId)
        {
            var states = StatesList;
            if (states == null)
                return null;

            // Skips null states, counties and cities, treats a missing list as empty, and returns
            // the first city with a matching Id across all states.
            return states
                .Where(s => s != null)
                .SelectMany(s => s.Counties ?? Enumerable.Empty<County>())
                .Where(c => c != null)
                .SelectMany(c => c.Cities ?? Enumerable.Empty<City>())
                .Where(ct => ct != null)
                .FirstOrDefault(ct => ct.Id == cityId);
        }

        public State? GetStateById(int stateId)
        {
            return StatesList.FirstOrDefault(s => s.Id == stateId);
        }

        public County? GetCountyByStateIdAndCountyId(int stateId, int countyId)
        {
            var state = StatesList.FirstOrDefault(s => s.Id == stateId);
            return state?.Counties.FirstOrDefault(c => c.Id == countyId);
        }
    }
    internal class CityStateCountyHelper
    {
    }
}
