/*
 * Holds one upcoming tour with the same fields as PreviousTour, all but Id stored as strings.
 */
using System.Web;

namespace FenleTix.Models
{
    public class newTour
    {
        public int Id { get; set; }
        public string place { get; set; }
        public string noOfDays { get; set; }
        public string date { get; set; }
        public string budget { get; set; }
        public string imageName { get; set; }
    }
}
