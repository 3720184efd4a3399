/*
 * Feeds XML files from a watched folder to asynchronous consumers. A change in the folder starts a
 * scan that writes every top-level *.xml file into a shared channel. GetNextFileAsync reads that
 * channel, drops names already in processingFiles and attaches a lazy loader. Awaiting the loader
 * reads the bytes, retrying on sharing locks, and copies the file into a Work subfolder. All state
 * is static, so Logger, fileChannel, processingFiles and ExecutingTasks must be assigned before
 * CreateWatcher starts raising events, and Token is the one cancellation token handed to every
 * scan.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Channels;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System.Collections.Generic;
using Nito.AsyncEx;

namespace Smev.Server;

class FileWatcher
{
    /// <summary>
    /// Lock retries allowed after the first failed open: with 3, the fourth lock failure ends the
    /// read. The interval below is in milliseconds, as Task.Delay takes it.
    /// </summary>
    private static int _numberOfTries;
    private static int _timeIntervalBetweenTries;
    public static ILogger Logger { get; set; }
    public static CancellationToken Token { get; set; }
    private static string WorkDir { get; set; }
    public static FileSystemWatcher Watcher { get; private set; }
    public static int ChannelFileCapacity { get; internal set; }
    public static Channel<LoadFile> fileChannel;
    public static ConcurrentDictionary<String, LoadFile> processingFiles;
    public static ConcurrentDictionary<Guid, (Task, CancellationToken)> ExecutingTasks { get; internal set; }

    public static async Task ProduceFiles(string inputPath, CancellationToken cancellationToken)
    {
        // Directory.Exists is false for an unset WorkDir, so the first scan creates a Work folder
        // under inputPath. EnumerateFiles below scans only the top level, so copies placed there
        // are not queued again.
        if (!Directory.Exists(WorkDir))
            WorkDir = Directory.CreateDirectory(Path.Combine(inputPath, "Work")).FullName;

        try
        {
            foreach (var file in Directory.EnumerateFiles(inputPath, "*.xml"))
            {
                var fileInfo = new FileInfo(file);
                // WriteAsync waits while the channel is full, so one scan can stay here until
                // consumers read or the token is cancelled.
                await fileChannel.Writer.WriteAsync(new LoadFile { File = fileInfo, Content = null }, cancellationToken);
            }
        }
        catch (Exception e)
        {
            // Cancellation of WriteAsync lands here too, so a cancelled scan is logged as an error
            // and ends without rethrowing.
            Logger.LogError($"Ошибка обработки файлов {e}");
        }
    }

    public static async IAsyncEnumerable<LoadFile> GetNextFileAsync([EnumeratorCancellation] CancellationToken cancellationToken)
    {
        await foreach (var file in fileChannel.Reader.ReadAllAsync(cancellationToken))
        {
            // The lambda runs only when Content is first awaited, so files skipped below never
            // touch the disk.
            var fileContentLazy = new AsyncLazy<byte[]>(async () => await GetFileContentAsync(file, cancellationToken).ConfigureAwait(false));
            // Each scan queues every file again, and keying by name means a file seen before is
            // yielded only once.
            if (!processingFiles.TryAdd(file.File.Name, file))
                continue;

            file.Content = fileContentLazy;

            yield return file;
        }
    }

    public static async Task<byte[]> GetFileContentAsync(LoadFile loadFile, CancellationToken cancellationToken) 
    {
        var file = loadFile.File;
        byte[] fileContentBytes = null;
        // The flag is set before reading, so a second call with the same LoadFile skips the loop
        // and returns null. A missing file also yields null.
        while (!loadFile.isReadedFileContent && file.Exists)
        {
            try
            {
                var n = 0;

                while (true)
                {
                    try
                    {
                        // ReadWrite sharing lets the open succeed while another process still has
                        // the file open for writing. A conflicting lock surfaces as an
                        // IOException.
                        using var stream = new FileStream(file.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, true);

                        fileContentBytes = new byte[stream.Length];
                        int remains = (int)stream.Length, offset = 0;


                        if (stream.Position == 0)
                        {
                            loadFile.isReadedFileContent = true;
                            int read;
                            while (remains > 0 && (read = await stream.ReadAsync(fileContentBytes, offset, remains).ConfigureAwait(false)) > 0)
                            {
                                offset += read;
                                remains -= read;
                            }
                        }

                        if (fileContentBytes != null)
                            await CopyFileAsync(file.FullName, Path.Combine(WorkDir, file.Name)).ConfigureAwait(false);

                        break;
                    }
                    catch (IOException exception)
                    {
                        // Any other IOException escapes to the outer catch and makes the result
                        // null at once.
                        if (!IsFileLocked(exception))
                            throw;

                        n++;

                        if (n > _numberOfTries)
                            throw new Exception("The file is locked too long: " + exception.Message, exception);

                        // Cancellation during the wait throws and also ends in the outer catch
                        // with a null result.
                        await Task.Delay(_timeIntervalBetweenTries, cancellationToken);
                    }
                }
            }
            catch(Exception ex)
            {
                // Every failure, including running out of retries, is logged and the caller sees
                // null, never a partial array.
                Logger.LogError(ex.ToString());
                fileContentBytes = null;
            }

            return fileContentBytes;
        }

        return fileContentBytes;
    }

    private static bool IsFileLocked(IOException exception)
    {
        // Keeps the low 16 bits of the HRESULT, which hold the Win32 code: 0x80070020 masks to
        // 0x20, which is 32, a sharing violation, and 33 is a lock violation.
        var errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
        return errorCode == 32 || errorCode == 33;
    }

    public static async Task CopyFileAsync(string sourceFile, string destinationFile, CancellationToken cancellationToken = default)
    {
        const FileOptions fileOptions = FileOptions.SequentialScan | FileOptions.Asynchronous;
        const int bufferSize = 4096;

        using var sourceStream = new FileStream(sourceFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, bufferSize, fileOptions);
        using var destinationStream = new FileStream(destinationFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, bufferSize, fileOptions);
        await sourceStream.CopyToAsync(destinationStream, bufferSize, cancellationToken).ConfigureAwait(false);
    }

    public static void CreateWatcher(string path)
    {
        // Create a new FileSystemWatcher and set its properties.
        Watcher = new FileSystemWatcher();
        Watcher.Path = path;

        // Watch for changes in LastWrite times.
        Watcher.NotifyFilter = NotifyFilters.LastWrite;

        // Watch all files
        Watcher.Filter = "*.*";

        // Add event handlers.
        Watcher.Changed += OnChanged;

        // Begin watching.
        Watcher.EnableRaisingEvents = true;
    }

    // Define the event handlers.
    private static void OnChanged(object sender, FileSystemEventArgs e)
    {
        // Every LastWrite event starts a full rescan on the thread pool. Bursts of events
        // therefore queue the same files several times and rely on the name check in
        // GetNextFileAsync.
        var task = Task.Run(() => ProduceFiles(Watcher.Path, Token), Token);
        var taskId = Guid.NewGuid();
        ExecutingTasks.TryAdd(taskId, (task, Token));
        // The continuation runs whether the scan completes, faults or is cancelled, so
        // ExecutingTasks holds only scans still running.
        task.ContinueWith(t => { ExecutingTasks.TryRemove(taskId, out _); });
    }

    public static void DisposeWatcher()
    {
        if (Watcher != null)
        {
            // Unhooking stops OnChanged from starting new scans through this watcher.
            Watcher.Changed -= OnChanged;
            Watcher.Dispose();
        }
    }

    public static void Dispose()
    {
        Logger.LogInformation("Dispose");
        DisposeWatcher();
    }
}
