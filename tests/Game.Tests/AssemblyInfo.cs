using Xunit;

// The stand-in engine is one global world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
