// Stand-in for Revit 2024's API (Autodesk.Revit.Exceptions): in-memory, only the members this project calls. See README.

namespace Autodesk.Revit.Exceptions;

public partial class ApplicationException : System.ApplicationException
{
    public ApplicationException(string message) : base(message) { }
}
public partial class InvalidOperationException : ApplicationException
{
    public InvalidOperationException(string message) : base(message) { }
}
public partial class ModificationOutsideTransactionException : InvalidOperationException
{
    public ModificationOutsideTransactionException()
        : base("Modification of the document is forbidden. Typically, this is because there is no open transaction; only closed transactions are allowed.") { }
}
public partial class ArgumentException : ApplicationException
{
    public ArgumentException(string message) : base(message) { }
}
public partial class ArgumentNullException : ArgumentException
{
    public ArgumentNullException(string name) : base("The input argument \"" + name + "\" of function is null.") { }
}
public partial class ArgumentOutOfRangeException : ArgumentException
{
    public ArgumentOutOfRangeException(string message) : base(message) { }
}
public partial class FileNotFoundException : ApplicationException
{
    public FileNotFoundException(string message) : base(message) { }
}
public partial class OperationCanceledException : ApplicationException
{
    public OperationCanceledException(string message) : base(message) { }
}

public partial class ArgumentsInconsistentException : ArgumentException
{
    public ArgumentsInconsistentException(string message) : base(message) { }
}
