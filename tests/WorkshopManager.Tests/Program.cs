using System.Threading;

// xunit's own entry point, with a pause at the end: xunit queues a watchdog as its run ends, and Mono 6.8
// aborts with an assertion when its shutdown meets that thread while the thread creates its timer.
static class Program
{
    static int Main(string[] args)
    {
        int result = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
        Thread.Sleep(200);
        return result;
    }
}
