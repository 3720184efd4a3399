using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Smev.Tests
{
    /// <summary>
    /// Fixed options for the classes that take a snapshot or a monitor.
    /// </summary>
    public class TestOptions<T> : IOptionsSnapshot<T>, IOptionsMonitor<T> where T : class
    {
        public TestOptions(T value) => Value = value;

        public T Value { get; }

        public T CurrentValue => Value;

        public T Get(string name) => Value;

        public IDisposable OnChange(Action<T, string> listener) => null;
    }

    /// <summary>
    /// Keeps every logged message.
    /// </summary>
    public class ListLogger<T> : ILogger<T>
    {
        public List<string> Messages { get; } = new List<string>();

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) =>
            Messages.Add(formatter(state, exception));
    }
}
