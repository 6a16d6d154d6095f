// The configuration classes keep their files in fixed folders under CommonApplicationData and
// hold process-wide singletons, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
