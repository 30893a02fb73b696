// Stand-in for Revit 2024's API (Autodesk.Revit.DB failures: IFailuresPreprocessor, FailuresAccessor, BuiltInFailures): only the members this project calls. See README.
// Failures posted with Document.PostFailure during a transaction go, at Commit, to the preprocessor set in its
// FailureHandlingOptions; the warnings left are written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FailureSeverity { None = 0, Warning = 1, Error = 2 }
    public enum FailureProcessingResult { Continue = 0 }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public partial class FailureDefinitionId
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is FailureDefinitionId f && f.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
        public static bool operator ==(FailureDefinitionId a, FailureDefinitionId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(FailureDefinitionId a, FailureDefinitionId b) => !(a == b);

        /// <summary>Severity and text of the known definitions.</summary>
        internal static readonly Dictionary<FailureDefinitionId, KeyValuePair<FailureSeverity, string>> Known = new Dictionary<FailureDefinitionId, KeyValuePair<FailureSeverity, string>>();
        internal static FailureDefinitionId Define(string guid, FailureSeverity severity, string text)
        {
            var id = new FailureDefinitionId(new Guid(guid));
            Known[id] = new KeyValuePair<FailureSeverity, string>(severity, text);
            return id;
        }
    }

    public static partial class BuiltInFailures
    {
        public static partial class ImportFailures
        {
            public static FailureDefinitionId BadFaceFoundInDwg { get; } = FailureDefinitionId.Define("5e2a8b1c-0d1f-4a0e-9c1b-6f0e2d3a4b01", FailureSeverity.Warning, "Import detected a bad face. It was ignored.");
        }
        public static partial class InaccurateFailures
        {
            public static FailureDefinitionId InaccurateLine { get; } = FailureDefinitionId.Define("5e2a8b1c-0d1f-4a0e-9c1b-6f0e2d3a4b02", FailureSeverity.Warning, "Line is slightly off axis and may cause inaccuracies.");
        }
    }

    public partial class FailureMessage
    {
        public FailureMessage(FailureDefinitionId id) { Id = id; }
        internal FailureDefinitionId Id { get; }
        internal FailureSeverity Severity => FailureDefinitionId.Known.TryGetValue(Id, out var k) ? k.Key : FailureSeverity.Warning;
        internal string Text => FailureDefinitionId.Known.TryGetValue(Id, out var k) ? k.Value : "";
    }

    public partial class FailureMessageAccessor
    {
        internal readonly FailureMessage message;
        internal FailureMessageAccessor(FailureMessage message) { this.message = message; }
        public FailureDefinitionId GetFailureDefinitionId() => message.Id;
    }

    public partial class FailuresAccessor
    {
        readonly Document doc;
        internal FailuresAccessor(Document doc) { this.doc = doc; }
        public IList<FailureMessageAccessor> GetFailureMessages() => doc.postedFailures.Select(m => new FailureMessageAccessor(m)).ToList();
        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.message.Severity != FailureSeverity.Warning) throw new Autodesk.Revit.Exceptions.ArgumentException("The failure is not a warning.");
            doc.postedFailures.Remove(failure.message);
        }
    }

    public partial class FailureHandlingOptions
    {
        internal IFailuresPreprocessor preprocessor;
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { this.preprocessor = preprocessor; return this; }
    }

    public partial class Document
    {
        internal readonly List<FailureMessage> postedFailures = new List<FailureMessage>();
        public FailureMessageKey PostFailure(FailureMessage failure)
        {
            CheckModifiable();
            postedFailures.Add(failure);
            Record(() => postedFailures.Remove(failure));
            return new FailureMessageKey();
        }
    }

    public partial class FailureMessageKey { }

    public partial class Transaction
    {
        /// <summary>Called by Commit: the preprocessor sees the failures posted in this transaction; warnings left are printed.</summary>
        void ProcessFailures(FailureHandlingOptions options)
        {
            var d = doc;
            if (d.postedFailures.Count == 0) return;
            options?.preprocessor?.PreprocessFailures(new FailuresAccessor(d));
            foreach (var m in d.postedFailures) Console.WriteLine("Revit " + m.Severity.ToString().ToLower() + ": " + m.Text);
            d.postedFailures.Clear();
        }
    }
}
