using Xunit;

// The tests share the host stand-in's state (the engine, its frame, the primary project, keyboard focus)
// and WinForms under Mono is not safe to drive from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
