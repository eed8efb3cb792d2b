using Xunit;

// Test classes run one after another: Mono on this machine's arm64 build has crashed while
// several classes loaded types at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
