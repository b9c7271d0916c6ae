// The tests share the program's one provider and its console: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
