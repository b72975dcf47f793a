/*
 * A site member's record; MetadataType attaches the data annotations declared on signupDataAnno to
 * these properties, so model binding validates with them.
 */
using System.ComponentModel.DataAnnotations;

namespace FenleTix.Models
{
    [MetadataType(typeof(signupDataAnno))]
    public partial class User
    {
        public int userId { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        public string password { get; set; }
    }
}
