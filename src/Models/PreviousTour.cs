/*
 * Holds one past tour; budget, date and day count are plain strings, so no number or date format
 * is enforced.
 */
using System.Web;

namespace FenleTix.Models
{
    public class PreviousTour
    {
        public int Id { get; set; }
        public string place { get; set; }
        public string budget { get; set; }
        public string date { get; set; }
        public string imageName { get; set; }
        public string noOfdays { get; set; }
    }
}
