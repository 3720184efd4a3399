/*
 * Lists four UI kinds, valued zero to three in declaration order.
 */
namespace Smev.Server.Interfaces
{
	public enum UIType
	{
		Trace,
		Event,
		Message,
		Info
	}
}
