// Stand-in for ArcObjects' ESRI.ArcGIS.SystemUI: the command interface that toolbar items implement.
namespace ESRI.ArcGIS.SystemUI
{
    public interface ICommand
    {
    }
}
