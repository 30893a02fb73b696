// Stand-in for Revit 2024's API (Autodesk.Revit.DB Transaction, SubTransaction, TransactionGroup): in-memory, only the members this project calls. See README.
using System;
using System.Linq;

namespace Autodesk.Revit.DB;

public enum TransactionStatus { Uninitialized = 0, Started = 1, RolledBack = 2, Committed = 3 }

public partial class Transaction : IDisposable
{
    readonly Document doc;
    FailureHandlingOptions options = new FailureHandlingOptions();
    public Transaction(Document document) { doc = document; }
    public Transaction(Document document, string name) { doc = document; }
    public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;

    /// <summary>
    /// The name is ignored here, as it is in the constructor, and Start() succeeds on a transaction
    /// that was never named. Revit refuses to start a transaction that has no name.
    /// </summary>
    public TransactionStatus Start(string name) => Start();
    public TransactionStatus Start()
    {
        if (Status == TransactionStatus.Started || doc.scopes.Any(s => s.Tx != null))
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("Starting a new transaction is not permitted. It could be because another transaction already started and has not been completed yet, or the document is in a state in which it cannot start a new transaction.");
        doc.PushScope(this);
        return Status = TransactionStatus.Started;
    }
    public TransactionStatus Commit()
    {
        CheckOpen();
        doc.RunUpdaters();
        ProcessFailures(options);
        doc.PopScope(true);
        return Status = TransactionStatus.Committed;
    }
    public TransactionStatus RollBack()
    {
        CheckOpen();
        doc.PopScope(false);
        return Status = TransactionStatus.RolledBack;
    }
    public FailureHandlingOptions GetFailureHandlingOptions() => options;
    public void SetFailureHandlingOptions(FailureHandlingOptions options) { this.options = options; }
    void CheckOpen()
    {
        if (Status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started yet.");
        while (doc.scopes.Peek().Tx != this) doc.PopScope(false);
    }
    public void Dispose() { if (Status == TransactionStatus.Started) RollBack(); }
}

public partial class SubTransaction : IDisposable
{
    readonly Document doc;
    Document.Scope scope;
    public SubTransaction(Document document) { doc = document; }
    public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
    public TransactionStatus Start()
    {
        doc.CheckModifiable();
        doc.PushScope(null);
        scope = doc.scopes.Peek();
        return Status = TransactionStatus.Started;
    }
    public TransactionStatus Commit() { End(true); return Status = TransactionStatus.Committed; }
    public TransactionStatus RollBack() { End(false); return Status = TransactionStatus.RolledBack; }
    void End(bool commit)
    {
        if (Status != TransactionStatus.Started || doc.scopes.Peek() != scope) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The sub-transaction has not been started or is not the innermost one.");
        doc.PopScope(commit);
    }
    public void Dispose() { if (Status == TransactionStatus.Started) RollBack(); }
}

public partial class TransactionGroup : IDisposable
{
    readonly Document doc;
    Document.Scope scope;
    public TransactionGroup(Document document, string name) { doc = document; }
    public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
    public TransactionStatus Start()
    {
        if (doc.scopes.Any(s => s.Tx != null)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction group can't start while a transaction is open.");
        doc.PushScope(null);
        scope = doc.scopes.Peek();
        return Status = TransactionStatus.Started;
    }
    public TransactionStatus Assimilate() { End(true); return Status = TransactionStatus.Committed; }
    public TransactionStatus RollBack() { End(false); return Status = TransactionStatus.RolledBack; }
    void End(bool commit)
    {
        if (Status != TransactionStatus.Started || doc.scopes.Peek() != scope) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction group has not been started or a transaction is still open.");
        doc.PopScope(commit);
    }
    public void Dispose() { if (Status == TransactionStatus.Started) RollBack(); }
}

public partial class FailureHandlingOptions
{
    internal FailureHandlingOptions() { }
}
