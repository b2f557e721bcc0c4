using Xunit;

// One game runs at a time in this process: MonoGame holds one window and one graphics device.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
