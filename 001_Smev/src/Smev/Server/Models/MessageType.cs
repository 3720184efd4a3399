namespace Smev.Server.Models
{
	/// <summary>
	/// Типы сообщений
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// Lowercase member names mean ToString gives lowercase text, such as "error".
		/// </summary>
		success,
		info,
		warning,
		error
	}
}
