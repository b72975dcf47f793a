/*
 * Carries sign-up form input; data annotation attributes mark every field except userId as
 * required and supply the message shown when it is missing.
 */
using System.Web;
using System.ComponentModel.DataAnnotations;
namespace FenleTix.Models
{
    public class signupDataAnno
    {
        /// <summary>
        /// Not marked Required, so input without it still passes validation.
        /// </summary>
        public int userId { get; set; }
        [Required(ErrorMessage = "Your good name required here")]
        public string name { get; set; }
        [Required(ErrorMessage = "Your E-mail Addres required here")]
        public string email { get; set; }
        [Required(ErrorMessage = "Your contect number required here")]
        public string phone { get; set; }
        [Required(ErrorMessage = "Your Addres required here")]
        public string address { get; set; }
        [Required(ErrorMessage = "Your password required here")]
        public string password { get; set; }
    }
}
