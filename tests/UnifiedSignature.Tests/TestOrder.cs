using Xunit;

// The service, the Outlook add-in and the browser-control tests set process-wide environment variables
// (signature base path, settings folders), so their classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
