using Xunit;

// The tests share Mono's registry, the temp folder and one X display: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
