// Stand-in for ESRI.ArcGIS.Version: binding a process to an ArcGIS runtime. The first bind wins;
// a later bind succeeds only for the same product.
namespace ESRI.ArcGIS.Version
{
    public enum ProductCode
    {
        Desktop,
        Server,
        EngineOrDesktop
    }

    public static class RuntimeManager
    {
        public static ProductCode? ActiveRuntime { get; private set; }

        public static bool Bind(ProductCode eProduct)
        {
            if (ActiveRuntime == null)
            {
                ActiveRuntime = eProduct;
            }
            return ActiveRuntime == eProduct;
        }
    }
}
