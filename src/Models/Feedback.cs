/*
 * A contact-form entry, stored through the Feedbacks set and keyed by Id.
 */
namespace FenleTix.Models
{
    public class Feedback
    {
        public int Id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string message { get; set; }
    }
}
