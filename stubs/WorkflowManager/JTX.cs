// Stand-in for ESRI's Workflow Manager (ESRI.ArcGIS.JTX): a repository with its configuration, jobs,
// notifications and log, written from what src/ calls. A host builds the repository and makes it the
// active one; JTXUtility gives the user's culture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX
{
    public enum jtxFileStorageType
    {
        jtxFileStorageLocal,
        jtxStoreInDB
    }

    public enum jtxJobTypeState
    {
        jtxJobTypeStateActive,
        jtxJobTypeStateDraft,
        jtxJobTypeStateRetired
    }

    public enum jtxExecutionType
    {
        jtxExecutionTypeExecutable,
        jtxExecutionTypeFile,
        jtxExecutionTypeCustomStep,
        jtxExecutionTypeProcedural,
        jtxExecutionTypeQuestion,
        jtxExecutionTypeURL
    }

    public enum jtxStepTypePlatform
    {
        jtxStepPlatformBoth,
        jtxStepPlatformDesktop,
        jtxStepPlatformServer
    }

    public interface IJTXActivityType
    {
    }

    public interface IJTXConfiguration
    {
        IJTXActivityType GetActivityType(string strName);
    }

    public interface IJTXLocalSettings
    {
        string JobsPath { get; }
    }

    public interface IJTXNotificationType
    {
        string Type { get; }
        string[] Subscribers { get; }
    }

    public interface IJTXNotificationConfiguration
    {
        IJTXNotificationType GetNotificationType(string strType);
    }

    public interface IJTXNotification
    {
    }

    public interface IJTXJob
    {
        string MXDName { get; }
        void RetrieveMXD(string strPath);
        void AddAttachment(string strPath, jtxFileStorageType eStorage, string strDescription);
        void LogJobAction(IJTXActivityType pActivityType, IPropertySet pProperties, string strComment);
    }

    public interface IJTXJobManager
    {
        IJTXJob GetJob(int nJobID);
    }

    public interface IJTXNotificationManager
    {
        IJTXNotification GetNotification(string strType, IJTXJob pJob, IPropertySet pOverrides);
        void Send(IJTXNotification pNotification, string[] subscribers);
    }

    public interface IJTXDatabase
    {
        IJTXConfiguration ConfigurationManager { get; }
        IJTXJobManager JobManager { get; }
        IJTXNotificationManager NotificationManager { get; }
        void LogMessage(int nType, int nLevel, string strMessage);
    }

    public interface IJTXDatabase2 : IJTXDatabase
    {
    }

    public interface IJTXDatabaseManager
    {
        IJTXDatabase GetActiveDatabase(bool bRefresh);
    }

    public interface IJTXSystemUtilities2
    {
        string GetCurrentUICulture(out string strFolder);
    }

    public class JTXActivityType : IJTXActivityType
    {
        public JTXActivityType(string strName)
        {
            Name = strName;
        }

        public string Name { get; private set; }
    }

    public class JTXNotificationType : IJTXNotificationType
    {
        public JTXNotificationType(string strType, params string[] subscribers)
        {
            Type = strType;
            Subscribers = subscribers;
        }

        public string Type { get; private set; }
        public string[] Subscribers { get; private set; }
    }

    public class JTXNotification : IJTXNotification
    {
        public string Type { get; set; }
        public IJTXJob Job { get; set; }
        public IPropertySet Overrides { get; set; }
        public string[] SentTo { get; set; }
    }

    public class JTXAttachment
    {
        public string FilePath { get; set; }
        public jtxFileStorageType Storage { get; set; }
        public string Description { get; set; }
        public byte[] Data { get; set; }
    }

    public class JTXHistoryEntry
    {
        public JTXActivityType ActivityType { get; set; }
        public IPropertySet Properties { get; set; }
        public string Comment { get; set; }
    }

    /// <summary>
    /// A job with its stored map document, attachments and history.
    /// </summary>
    public class JTXJob : IJTXJob
    {
        public JTXJob(int nID, string strMXDName, byte[] mxd)
        {
            ID = nID;
            MXDName = strMXDName;
            MXD = mxd;
            Attachments = new List<JTXAttachment>();
            History = new List<JTXHistoryEntry>();
        }

        public int ID { get; private set; }
        public string MXDName { get; private set; }
        public byte[] MXD { get; private set; }
        public List<JTXAttachment> Attachments { get; private set; }
        public List<JTXHistoryEntry> History { get; private set; }

        public void RetrieveMXD(string strPath)
        {
            File.WriteAllBytes(strPath, MXD);
        }

        // an attachment kept in the repository keeps the file's bytes, a link keeps only its path
        public void AddAttachment(string strPath, jtxFileStorageType eStorage, string strDescription)
        {
            Attachments.Add(new JTXAttachment
            {
                FilePath = strPath,
                Storage = eStorage,
                Description = strDescription,
                Data = eStorage == jtxFileStorageType.jtxStoreInDB ? File.ReadAllBytes(strPath) : null
            });
        }

        public void LogJobAction(IJTXActivityType pActivityType, IPropertySet pProperties, string strComment)
        {
            History.Add(new JTXHistoryEntry { ActivityType = (JTXActivityType)pActivityType, Properties = pProperties, Comment = strComment });
        }
    }

    /// <summary>
    /// A Workflow Manager repository: it is its own configuration, job manager and notification manager.
    /// </summary>
    public class JTXDatabase : IJTXDatabase2, IJTXConfiguration, IJTXLocalSettings, IJTXNotificationConfiguration,
        IJTXJobManager, IJTXNotificationManager
    {
        public JTXDatabase(string strJobsPath)
        {
            JobsPath = strJobsPath;
            ActivityTypes = new List<JTXActivityType>();
            NotificationTypes = new List<IJTXNotificationType>();
            Jobs = new List<JTXJob>();
            Sent = new List<JTXNotification>();
            Messages = new List<KeyValuePair<int[], string>>();
        }

        public string JobsPath { get; private set; }
        public List<JTXActivityType> ActivityTypes { get; private set; }
        public List<IJTXNotificationType> NotificationTypes { get; private set; }
        public List<JTXJob> Jobs { get; private set; }
        public List<JTXNotification> Sent { get; private set; }

        // each message logged, with its { type, level }
        public List<KeyValuePair<int[], string>> Messages { get; private set; }

        public IJTXConfiguration ConfigurationManager
        {
            get { return this; }
        }

        public IJTXJobManager JobManager
        {
            get { return this; }
        }

        public IJTXNotificationManager NotificationManager
        {
            get { return this; }
        }

        public void LogMessage(int nType, int nLevel, string strMessage)
        {
            Messages.Add(new KeyValuePair<int[], string>(new[] { nType, nLevel }, strMessage));
        }

        public IJTXActivityType GetActivityType(string strName)
        {
            return ActivityTypes.Find(a => a.Name == strName);
        }

        public IJTXNotificationType GetNotificationType(string strType)
        {
            return NotificationTypes.Find(n => n.Type == strType);
        }

        public IJTXJob GetJob(int nJobID)
        {
            JTXJob job = Jobs.Find(j => j.ID == nJobID);
            if (job == null)
            {
                throw new COMException("Job not found: " + nJobID);
            }
            return job;
        }

        public IJTXNotification GetNotification(string strType, IJTXJob pJob, IPropertySet pOverrides)
        {
            return new JTXNotification { Type = strType, Job = pJob, Overrides = pOverrides };
        }

        // sent to the given subscribers, or to those of the notification's type
        public void Send(IJTXNotification pNotification, string[] subscribers)
        {
            JTXNotification notification = (JTXNotification)pNotification;
            notification.SentTo = subscribers ?? GetNotificationType(notification.Type).Subscribers;
            Sent.Add(notification);
        }
    }

    /// <summary>
    /// Hands out the repository that the host made the active one.
    /// </summary>
    public class JTXDatabaseManager : IJTXDatabaseManager
    {
        public static IJTXDatabase ActiveDatabase { get; set; }

        public IJTXDatabase GetActiveDatabase(bool bRefresh)
        {
            if (ActiveDatabase == null)
            {
                throw new COMException("There is no active Workflow Manager repository.");
            }
            return ActiveDatabase;
        }
    }

    /// <summary>
    /// The user's culture, from the locale of the environment (LC_ALL, else LANG; "es_MX.UTF-8" is "es-MX").
    /// </summary>
    public class JTXUtility : IJTXSystemUtilities2
    {
        public string GetCurrentUICulture(out string strFolder)
        {
            string strLocale = Environment.GetEnvironmentVariable("LC_ALL");
            if (String.IsNullOrEmpty(strLocale))
            {
                strLocale = Environment.GetEnvironmentVariable("LANG") ?? "";
            }
            strLocale = strLocale.Split('.', '@')[0].Replace('_', '-');
            strFolder = (strLocale == "C" || strLocale == "POSIX") ? "" : strLocale;
            return strFolder;
        }
    }
}
