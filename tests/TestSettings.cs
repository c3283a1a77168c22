// The stand-in engine has one frame loop and one set of live objects: tests run one at a time, as the engine runs one player.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
