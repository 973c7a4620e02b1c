// The stand-in's scene and clock are shared statics, as Unity's are: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
