namespace LicenseServices.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// Starts the provider as the program does and reads what the program writes to the console.
    /// </summary>
    internal static class ProgramOutput
    {
        private static readonly StringWriter Output = new StringWriter();

        // Its methods lock the writer itself: reading under the same lock sees whole lines.
        private static readonly TextWriter SynchronizedOutput = TextWriter.Synchronized(Output);

        static ProgramOutput()
        {
            Console.SetOut(SynchronizedOutput);
            Globals.WindowsCheckinInterval = 50;

            try
            {
                Provider = LicensingAssistant.Instance;
            }
            catch (NotImplementedException)
            {
                // Mono's WindowsBase does not implement PropertyChangedEventManager.AddListener,
                // the last statement of LicenseServiceProvider.Initialize: the provider is made and initialized before it.
                Provider = LicensingAssistant.Instance;
            }
        }

        public static LicenseServiceProvider Provider { get; private set; }

        /// <summary>Gets the place in the output from which the next lines are read.</summary>
        public static int Mark()
        {
            lock (SynchronizedOutput)
            {
                return Output.GetStringBuilder().Length;
            }
        }

        /// <summary>Gets what the program wrote since the mark.</summary>
        public static string Since(int mark)
        {
            lock (SynchronizedOutput)
            {
                return Output.GetStringBuilder().ToString(mark, Output.GetStringBuilder().Length - mark);
            }
        }

        /// <summary>Waits until the program wrote each text since the mark, and returns what it wrote.</summary>
        public static string WaitFor(int mark, params string[] texts)
        {
            Stopwatch watch = Stopwatch.StartNew();
            string written = Since(mark);

            while (watch.Elapsed < TimeSpan.FromSeconds(10) && !Array.TrueForAll(texts, written.Contains))
            {
                Thread.Sleep(20);
                written = Since(mark);
            }

            return written;
        }
    }
}
