/*
 * Plain result of a validation: its type, pass flag and error message.
 */
namespace Assets.Scripts.Gameplay.Models
{
    public class ValidationResult
    {
        public ValidationType Type { get; set; }
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
    }
}
