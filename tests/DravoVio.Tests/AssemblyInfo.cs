using Xunit;

// The device classes share process-wide state (LCommMng's list of connected hosts, static language
// tables), and every device test talks to 127.0.0.1: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
