// Tests share the stand-in engine's static state (scene, time, resources), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
