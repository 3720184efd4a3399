/*
 * Declares publishing a string message tagged with a string type name.
 */
namespace Smev.Server.Messaging
{
	public interface IMessageSink
	{
		void Publish(string type, string message);
	}
}
