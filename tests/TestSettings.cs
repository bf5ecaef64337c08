// Every test runs on the one scene of the engine stand-in: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
