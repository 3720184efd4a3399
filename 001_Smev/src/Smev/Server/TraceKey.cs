using System;

namespace Smev.Server
{
    /// <summary>
    /// Ключи строк трассировки.
    /// </summary>
    public static class TraceKey
    {
        /// <summary>
        /// Ключ строки трассировки из текущего времени (в тиках).
        /// </summary>
        public static long K_TS => DateTime.Now.Ticks;
    }
}
