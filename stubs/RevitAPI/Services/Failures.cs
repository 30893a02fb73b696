// Stand-in for Revit 2024's API (Autodesk.Revit.DB failures: IFailuresPreprocessor, FailuresAccessor, BuiltInFailures): only the members this project calls. See README.
// Warnings posted during a transaction (Document.postedFailures: a CAD import posts the bad-face one) go, at Commit,
// to the preprocessor set in its FailureHandlingOptions; the warnings left are written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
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

        /// <summary>Texts of the known (warning) definitions.</summary>
        internal static readonly Dictionary<FailureDefinitionId, string> Known = new Dictionary<FailureDefinitionId, string>();
        internal static FailureDefinitionId Define(string guid, string text)
        {
            var id = new FailureDefinitionId(new Guid(guid));
            Known[id] = text;
            return id;
        }
    }

    public static partial class BuiltInFailures
    {
        public static partial class ImportFailures
        {
            public static FailureDefinitionId BadFaceFoundInDwg { get; } = FailureDefinitionId.Define("5e2a8b1c-0d1f-4a0e-9c1b-6f0e2d3a4b01", "Import detected a bad face. It was ignored.");
        }
        public static partial class InaccurateFailures
        {
            public static FailureDefinitionId InaccurateLine { get; } = FailureDefinitionId.Define("5e2a8b1c-0d1f-4a0e-9c1b-6f0e2d3a4b02", "Line is slightly off axis and may cause inaccuracies.");
        }
    }

    public partial class FailureMessageAccessor
    {
        internal readonly FailureDefinitionId id;
        internal FailureMessageAccessor(FailureDefinitionId id) { this.id = id; }
        public FailureDefinitionId GetFailureDefinitionId() => id;
    }

    public partial class FailuresAccessor
    {
        readonly Document doc;
        internal FailuresAccessor(Document doc) { this.doc = doc; }
        public IList<FailureMessageAccessor> GetFailureMessages() => doc.postedFailures.Select(m => new FailureMessageAccessor(m)).ToList();
        public void DeleteWarning(FailureMessageAccessor failure) => doc.postedFailures.Remove(failure.id);
    }

    public partial class FailureHandlingOptions
    {
        internal IFailuresPreprocessor preprocessor;
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { this.preprocessor = preprocessor; return this; }
    }

    public partial class Document
    {
        internal readonly List<FailureDefinitionId> postedFailures = new List<FailureDefinitionId>();
    }

    public partial class Transaction
    {
        /// <summary>Called by Commit: the preprocessor sees the failures posted in this transaction; warnings left are printed.</summary>
        void ProcessFailures(FailureHandlingOptions options)
        {
            var d = doc;
            if (d.postedFailures.Count == 0) return;
            options?.preprocessor?.PreprocessFailures(new FailuresAccessor(d));
            foreach (var m in d.postedFailures) Console.WriteLine("Revit warning: " + FailureDefinitionId.Known[m]);
            d.postedFailures.Clear();
        }
    }
}
