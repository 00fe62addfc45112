/*
 * Turns a value of one of five enum types into an Id/Name pair, where Id is the numeric enum value
 * and Name is the member name.
 */
using Data.Utility.Constants;
using System.Text.RegularExpressions;

namespace Data.Utility.EnumModels
{
    public class EnumStatusModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public EnumStatusModel(BoundStatus status)
        {
            Id = (int)status;
            Name = status.ToString();
        }
        public EnumStatusModel(EntityRequestStatus status)
        {
            Id = (int)status;
            // Only EntityRequestStatus gets spaces: the regex puts a space between a lowercase
            // letter and the capital after it, so a name like InReview becomes "In Review".
            Name = Regex.Replace(status.ToString(), "([a-z])([A-Z])", "$1 $2");
        }
        public EnumStatusModel(BoundType status)
        {
            Id = (int)status;
            Name = status.ToString();
        }
        public EnumStatusModel(UserTypes status)
        {
            Id = (int)status;
            Name = status.ToString();
        }
        public EnumStatusModel(EntityRequestType status)
        {
            Id = (int)status;
            Name = status.ToString();
        }
    }
}
