/*
 * Location search levels: state, county and city, from 1.
 */
namespace Data.Utility.Constants;

public enum SearchStates
{
    State = 1,
    County = 2,
    City = 3,
}
