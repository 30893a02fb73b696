using System;

namespace MelroBex.Handlers
{
    /// <summary>Attribute kinds; the native core maps them to the names material, object, sandwich, story.</summary>
    public enum AttributeType
    {
        BuildingMaterial = 0,
        Object = 1,
        Sandwich = 2,
        Story = 3
    }

    /// <summary>Parts of an attribute to read; -1 means all.</summary>
    [Flags]
    public enum AttributeProperty
    {
        None = 0,
        Attributes = 1,
        UserData = 2
    }

    /// <summary>Parts of an element to read (query "details" of GET /elements/&lt;kind&gt;/&lt;id&gt;).</summary>
    [Flags]
    public enum DetailsType
    {
        ExtendedInfo = 1,
        Placement = 2,
        Quantities = 4,
        Geometry = 8,
        UserData = 16,
        CompositeQuantities = 32,
        All = 63
    }

    public struct ProgressWindowInfo
    {
    }

    /// <summary>Completes a pending HTTP request of the native server, named by its id.</summary>
    public class HTTPRequestCallback
    {
        private readonly int iId;

        internal HTTPRequestCallback(int aId)
        {
            iId = aId;
        }

        public void Complete(int aHTTPCode, byte[] aData, string aContentType)
        {
            SolveriaCommon.CompleteHTTPRequest(iId, aHTTPCode, aData, aData.Length, aContentType, null);
        }
    }
}
