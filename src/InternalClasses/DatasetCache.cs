using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.GeoDatabaseExtensions;

namespace ESRI.ArcGIS.JTX.Utilities.InternalClasses
{
  // This class is responsible for caching dataset names in the form:
  // <type><unqualified name><fully-qualifed-name>
  internal class DatasetCache
  {
    // the dataset, note that this is the user's data workspace
    // (i.e. switched)
    private IWorkspace m_pWS;

    // this dictionary stores dataset names. The key is the esrDatasetType
    // and each value of the dictionary is a dictionary with one entry per
    // unqualified table name. The value of the unqualified table name
    // dictionary is the qualified name.
    private Dictionary<esriDatasetType, Dictionary<string, string>> m_pDatasetNames = new Dictionary<esriDatasetType, Dictionary<string, string>>();

    // since we cache unqualified dataset names any time we need to perform
    // a buildplex, we have to check for the existence of the dataset. Note
    // that switched data workspace will break this check, so we need a flag
    // to indicate whether to cache unqualified names or not (cache unqualified
    // names if switching data workspace)
    private bool m_bSwitchDataWorkspace;

    /// <summary>
    /// The flag decides the key shape for the whole cache: unqualified table names when true, fully
    /// qualified names when false. DatasetExists must be called with the same mode that filled the
    /// cache.
    /// </summary>
    public DatasetCache(IWorkspace pWS, bool bSwitchDataWS)
    {
      m_pWS = pWS;
      m_bSwitchDataWorkspace = bSwitchDataWS;
    }

    /// <summary>
    /// The cache is built lazily on the first lookup and never rebuilt. All seven subdictionaries
    /// are added before enumerating, so Count stays non-zero even for an empty workspace and the
    /// scan runs only once per instance.
    /// </summary>
    private bool NameExists(string strNameIn, esriDatasetType eDSType, out string strQualNameOut)
    {
      Dictionary<string, string> pDatasetDictionary = null;
      ISQLSyntax pSQLSyntax = m_pWS as ISQLSyntax;

      // if the dictionary has not been filled in, do it now
      if (m_pDatasetNames.Count == 0)
      {
        // create an subdictionary for each datasettype that we care about
        esriDatasetType[] pDatasetTypes = new esriDatasetType[] { esriDatasetType.esriDTFeatureClass,
        esriDatasetType.esriDTTable,
        esriDatasetType.esriDTGeometricNetwork,
        esriDatasetType.esriDTTopology,
        esriDatasetType.esriDTCadastralFabric,
        esriDatasetType.esriDTNetworkDataset,
        esriDatasetType.esriDTTerrain };
        foreach (esriDatasetType et in pDatasetTypes)
        {
          // Keys compare case-insensitively under the current culture, so "Parcels" and "PARCELS"
          // resolve to the same entry.
          pDatasetDictionary = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
          m_pDatasetNames.Add(et, pDatasetDictionary);
        }

        // first get all the top-level names
        IEnumDatasetName pEnumDSName = null;
        // Top-level names only. Feature classes inside feature datasets are collected by the
        // second pass below.
        pEnumDSName = m_pWS.get_DatasetNames(esriDatasetType.esriDTAny);
        AddNames(pSQLSyntax, pEnumDSName, m_pDatasetNames);

        // next get all the feature dataset names
        pEnumDSName = m_pWS.get_DatasetNames(esriDatasetType.esriDTFeatureDataset);
        // A failure reading one feature dataset's subset names is swallowed, so the remaining
        // feature datasets are still cached.
        pEnumDSName.Reset();
        IDatasetName pDSName = null;
        while ((pDSName = pEnumDSName.Next()) != null)
        {
          IEnumDatasetName pSubsetNames = null;
          try
          {
            pSubsetNames = pDSName.SubsetNames;
            if (pSubsetNames != null)
            {
              AddNames(pSQLSyntax, pSubsetNames, m_pDatasetNames);
            }
          }
          catch (Exception)
          {
            // an exception is thrown for ArcSDE subtypes feature dataset name enumerator
          }
        } // end of while

        // now select the subdictionary based on the type of thing we're 
        // looking for
        if (m_pDatasetNames.ContainsKey(eDSType))
        {
          // Types outside the seven cached ones have no subdictionary, so the lookup below returns
          // false for them.
          pDatasetDictionary = m_pDatasetNames[eDSType];
        }
        else
        {
          pDatasetDictionary = null;
        }
      }
      else
      {
        // we already have a list, extract the right sub-list
        m_pDatasetNames.TryGetValue(eDSType, out pDatasetDictionary);
      }

      // look it up in the dictionary
      strQualNameOut = "";
      // On a miss, strQualNameOut is "" rather than null.
      if (pDatasetDictionary != null && pDatasetDictionary.ContainsKey(strNameIn))
      {
        strQualNameOut = pDatasetDictionary[strNameIn];
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the live cache. It stays empty until the first DatasetExists call has filled it.
    /// </summary>
    internal Dictionary<esriDatasetType, Dictionary<string, string>> GetDictionary()
    {
      return m_pDatasetNames;
    }

    /// <summary>
    /// Names of any type outside the seven subdictionaries are skipped. The first name seen for a
    /// key wins, so in unqualified mode two owners' tables with the same table name collapse to
    /// whichever was enumerated first.
    /// </summary>
    private void AddNames(ISQLSyntax pSqlSyntax, IEnumDatasetName pEnumDSName, Dictionary<esriDatasetType, Dictionary<string, string>> pAllNames)
    {
      pEnumDSName.Reset();
      IDatasetName pDatasetName = null;
      while ((pDatasetName = pEnumDSName.Next()) != null)
      {
        esriDatasetType eDSType = pDatasetName.Type;
        if (pAllNames.ContainsKey(eDSType))
        {
          Dictionary<string, string> pDatasetDictionary = pAllNames[eDSType];
          if (m_bSwitchDataWorkspace)
          {
            // if we're switching data workspace, the name comparison should
            // be unqualified, take just the table name and use it as the
            // index (don't care about the rest)
            string strDBName;
            string strOwner;
            string strTable;
            pSqlSyntax.ParseTableName(pDatasetName.Name, out strDBName,
                                      out strOwner, out strTable);

            if (!pDatasetDictionary.ContainsKey(strTable))
            {
              // unqualified name to fully qualified name
              pDatasetDictionary.Add(strTable, pDatasetName.Name);
            }
          }
          else
          {
            // if we're not switching data workspace then the name
            // comparison should be fully qualified (including owner),
            // so set the index and value to the fully qualified name
            if (!pDatasetDictionary.ContainsKey(pDatasetName.Name))
            {
              pDatasetDictionary.Add(pDatasetName.Name, pDatasetName.Name);
            }
          }
          // Each fabric is opened here to read its subtables, so a workspace with fabrics costs
          // one Open per fabric during the first lookup.
          if (eDSType == esriDatasetType.esriDTCadastralFabric)
          {
            // fill in the cache with all of the subtables for efficiency
            AddCadastralSubtables(pSqlSyntax, pDatasetName, pAllNames);
          }
        }               
      }
    }

    private void AddCadastralSubtables(ISQLSyntax pSqlSyntax, IDatasetName pDatasetName, Dictionary<esriDatasetType, Dictionary<string, string>> pAllNames)
    {
      IDataset pDataset = (pDatasetName as IName).Open() as IDataset;
      ICadastralFabric pCadFabric = pDataset as ICadastralFabric;
      // A name that does not open as a fabric contributes only its own entry.
      if (pCadFabric == null)
      {
        return;
      }

      // Every fabric table kind is tried. Kinds the fabric lacks come back null, and tables whose
      // type is not cached are ignored.
      foreach (esriCadastralFabricTable eFabPart in Enum.GetValues(typeof(esriCadastralFabricTable)))
      {
        IDataset pCadTable = pCadFabric.get_CadastralTable(eFabPart)
          as IDataset;
        if (pCadTable != null)
        {
          Dictionary<string, string> pDatasetDictionary = null;
          if (pAllNames.ContainsKey(pCadTable.Type))
          {
            pDatasetDictionary = pAllNames[pCadTable.Type];
            if (m_bSwitchDataWorkspace)
            {
              // if we're switching data workspace, the name comparison should
              // be unqualified, take just the table name and use it as the
              // index (don't care about the rest)
              string strDBName;
              string strOwner;
              string strTable;
              pSqlSyntax.ParseTableName(pCadTable.Name, out strDBName,
                                        out strOwner, out strTable);

              if (!pDatasetDictionary.ContainsKey(strTable))
              {
                // unqualified name to fully qualified name
                pDatasetDictionary.Add(strTable, pCadTable.Name);
              }
            }
            else
            {
              // if we're not switching data workspace then the name
              // comparison should be fully qualified (including owner),
              // so set the index and value to the fully qualified name
              if (!pDatasetDictionary.ContainsKey(pCadTable.Name))
              {
                pDatasetDictionary.Add(pCadTable.Name, pCadTable.Name);
              }
            }
          }
        }
      }
    }

    // strFQDSName: fully qualified dataset name of dataset we're looking for
    // eDSType: type of the dataset
    public bool DatasetExists(IWorkspace pCurrentWorkspace, string strFQDSName,
                              esriDatasetType eDSType, out string strNewQualDSName)
    {
      // Example in switched mode: "OWNER.Parcels" is parsed with the current workspace's syntax to
      // "Parcels". The value returned is whatever qualified name the cache workspace stored, such
      // as "OTHER.Parcels".
      if (m_bSwitchDataWorkspace)
      {
        // the dataset cache is based on data-workspace switched dataset names
        // if we're switching data workspace we need to perform an unqualified
        // search (look only at unqualified dataset names)
        ISQLSyntax pCurrentSQLSyntax = (ISQLSyntax)pCurrentWorkspace;
        string strOutDBName, strOutOwner, strOutTable;
        pCurrentSQLSyntax.ParseTableName(strFQDSName,
          out strOutDBName, out strOutOwner, out strOutTable);

        return NameExists(strOutTable, eDSType, out strNewQualDSName);
      }
      else
      {
        // if we're not switching data workspace, we're working with
        // the current (and the cache workspace is the same) so we can
        // look for this fully qualified name directly since it will
        // not be modified
        return NameExists(strFQDSName, eDSType, out strNewQualDSName);
      }
    }
  }
}
