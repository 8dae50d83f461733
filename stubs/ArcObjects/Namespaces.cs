// src/JTXUtilities/Utilities.cs imports these ArcObjects namespaces but calls nothing in them;
// each type below only gives its namespace a place in the stand-in assembly.
namespace ESRI.ArcGIS.Geometry
{
    internal static class NamespaceMarker
    {
    }
}

namespace ESRI.ArcGIS.Display
{
    internal static class NamespaceMarker
    {
    }
}

namespace ESRI.ArcGIS.Server
{
    internal static class NamespaceMarker
    {
    }
}

namespace ESRI.ArcGIS.ADF.CATIDs
{
    internal static class NamespaceMarker
    {
    }
}
