using Xunit;

// Tests that start the app need Application.Current, which is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
