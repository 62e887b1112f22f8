// The engine stand-in is one static world: the tests that drive it in this process run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
