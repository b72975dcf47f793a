/*
 * Entity Framework context opened with the connection string named FenleTixEntities2. It exposes
 * one set each for users, new tours, previous tours and feedback.
 */
using System.Data.Entity;

namespace FenleTix.Models
{
    public class FenleTixEntities2 : DbContext
    {
        public FenleTixEntities2()
            : base("name=FenleTixEntities2")
        {
        }

        public DbSet<User> Users { get; set; }
        public DbSet<newTour> newTours { get; set; }
        public DbSet<PreviousTour> PreviousTours { get; set; }
        public DbSet<Feedback> Feedbacks { get; set; }
    }
}
