using System.Linq;

namespace Smev.Server
{
    /// <summary>
    /// Расширения для строк.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Слова, разделённые пробелами, '_' или '-', склеиваются, каждое с заглавной буквы.
        /// </summary>
        public static string ToPascalCase(this string value)
        {
            var words = value.Split(new[] { ' ', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Concat(words.Select(x => char.ToUpperInvariant(x[0]) + x.Substring(1)));
        }
    }
}
