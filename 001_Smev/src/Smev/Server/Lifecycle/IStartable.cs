/*
 * Declares one parameterless void Start method for implementing components to provide.
 */
namespace Smev.Server.Lifecycle
{
	public interface IStartable
	{
		void Start();
	}
}
