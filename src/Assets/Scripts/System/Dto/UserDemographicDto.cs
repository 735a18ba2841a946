/*
 * Plain data holder for a user's id, first name, last name and email.
 */
namespace Assets.Scripts.System.Dto
{
    public class UserDemographicDto
    {
        public string SnUserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }
}
