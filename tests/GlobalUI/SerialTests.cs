// The engine stand-in has one frame loop for the whole process, and several test collections
// ("EngineLoop", "UnityEngine loop", "RuntimeEditor") drive it; run them one at a time so one
// collection's frames never run another's objects.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
