// The tests share one MariaDB, one log folder and the programs' static state: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
