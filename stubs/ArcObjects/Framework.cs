// Stand-in for ArcMap's application framework (ESRI.ArcGIS.Framework): the application, its map
// document, templates and extensions, written from what src/ calls. A host builds the application it hands in.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IDocument
    {
    }

    public interface IDocumentDirty2
    {
        void SetClean();
    }

    public interface ITemplates
    {
        int Count { get; }
        string this[int nIndex] { get; }
    }

    public interface IApplication
    {
        string Name { get; }
        IDocument Document { get; }
        ITemplates Templates { get; }
        void SaveDocument(string strSaveAs);
        IExtension FindExtensionByCLSID(UID extensionCLSID);
    }

    /// <summary>
    /// An ArcMap application with its map document, the templates it was opened with and its extensions.
    /// </summary>
    public class Application : IApplication, ITemplates
    {
        private readonly List<string> m_templates;
        private readonly Extension[] m_extensions;
        private readonly MxDocument m_document;

        public Application(string strName, MxDocument document, IEnumerable<string> normalTemplates, params Extension[] extensions)
        {
            Name = strName;
            m_document = document;
            m_templates = new List<string>(normalTemplates);
            m_extensions = extensions;
        }

        public string Name { get; private set; }

        public IDocument Document
        {
            get { return m_document; }
        }

        // the normal templates, then the document's own file
        public ITemplates Templates
        {
            get { return this; }
        }

        public int Count
        {
            get { return m_templates.Count + 1; }
        }

        public string this[int nIndex]
        {
            get { return nIndex < m_templates.Count ? m_templates[nIndex] : m_document.FileName; }
        }

        public void SaveDocument(string strSaveAs)
        {
            ((IPersistFile)m_document).Save(strSaveAs, strSaveAs == null);
        }

        public IExtension FindExtensionByCLSID(UID extensionCLSID)
        {
            Guid clsid = new Guid((string)extensionCLSID.Value);
            return Array.Find(m_extensions, e => e.CLSID == clsid);
        }
    }

    /// <summary>
    /// A map document saved to its file; it is dirty until it is saved or set clean.
    /// </summary>
    public class MxDocument : IDocument, IDocumentDirty2, IPersistFile
    {
        public MxDocument(string strFileName)
        {
            FileName = strFileName;
        }

        public string FileName { get; private set; }
        public bool Dirty { get; set; }

        public void SetClean()
        {
            Dirty = false;
        }

        // 0 (S_OK) while dirty, 1 (S_FALSE) when clean
        public int IsDirty()
        {
            return Dirty ? 0 : 1;
        }

        public void Save(string pszFileName, bool fRemember)
        {
            System.IO.File.WriteAllText(pszFileName ?? FileName, "");
            if (fRemember)
            {
                Dirty = false;
            }
        }

        public void GetClassID(out Guid pClassID)
        {
            pClassID = typeof(MxDocument).GUID;
        }

        public void Load(string pszFileName, int dwMode)
        {
            FileName = pszFileName;
            Dirty = false;
        }

        public void SaveCompleted(string pszFileName)
        {
        }

        public void GetCurFile(out string ppszFileName)
        {
            ppszFileName = FileName;
        }
    }

    public class Extension : IExtension, IExtensionConfig
    {
        public Extension(string strName, string strCLSID, esriExtensionState eState)
        {
            Name = strName;
            CLSID = new Guid(strCLSID);
            State = eState;
        }

        public string Name { get; private set; }
        public Guid CLSID { get; private set; }
        public esriExtensionState State { get; set; }
    }
}
