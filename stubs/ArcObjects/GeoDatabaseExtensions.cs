// Stand-in for ArcObjects' ESRI.ArcGIS.GeoDatabaseExtensions (cadastral fabrics), written from what src/ calls.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.GeoDatabaseExtensions
{
    public enum esriCadastralFabricTable
    {
        esriCFTPlans,
        esriCFTParcels,
        esriCFTLines,
        esriCFTPoints,
        esriCFTControl
    }

    public interface ICadastralFabric
    {
        ITable get_CadastralTable(esriCadastralFabricTable eTable);
    }

    /// <summary>
    /// A cadastral fabric; each of its tables is named after the fabric and the part, e.g. "Fabric_Parcels".
    /// </summary>
    public class CadastralFabric : Dataset, ICadastralFabric
    {
        private readonly Dictionary<esriCadastralFabricTable, Table> m_tables = new Dictionary<esriCadastralFabricTable, Table>();

        public CadastralFabric(string strName) : base(strName, esriDatasetType.esriDTCadastralFabric)
        {
            foreach (esriCadastralFabricTable eTable in Enum.GetValues(typeof(esriCadastralFabricTable)))
            {
                m_tables.Add(eTable, new Table(strName + "_" + eTable.ToString().Substring("esriCFT".Length)));
            }
        }

        public ITable get_CadastralTable(esriCadastralFabricTable eTable)
        {
            return m_tables[eTable];
        }
    }
}
