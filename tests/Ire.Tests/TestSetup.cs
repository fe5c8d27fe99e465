// The engine stand-in is static (one world per process): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
