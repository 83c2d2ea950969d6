using Xunit;

// The engine stand-in keeps its scene, time and PlayerPrefs in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
