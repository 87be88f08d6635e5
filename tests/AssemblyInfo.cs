using Xunit;

// The tests share process-wide state: the app settings file, Global, the user's certificate store and the display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
