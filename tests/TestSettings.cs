// The stand-in engine has one frame loop and one set of live objects: tests run one at a time, as Unity runs one player.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
