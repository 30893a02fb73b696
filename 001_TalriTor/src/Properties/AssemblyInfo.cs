using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Calralia.Tests")]
