using System.Runtime.CompilerServices;

// The tests drive the snap-in's internal nodes, forms and proxy.
[assembly: InternalsVisibleTo("XtraBanner.Tests")]
