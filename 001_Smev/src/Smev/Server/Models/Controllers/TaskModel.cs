/*
 * Carries a task's id, name and status as settable properties.
 */
namespace Smev.Server.Models.Controllers
{
    public class TaskModel
    {
        public Guid TaskId { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
    }
}
