/*
 * Realm-stored models for a report file and its configuration entries. Each report is keyed by its
 * file name and holds a list of configuration objects, and each configuration links back to its
 * report. Enum values are stored as ints and read through ignored, read-only casts.
 */
using Realms;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Reactor.Common.Enums;
using Reactor.Common.Infrastructure;

namespace Reactor.Common.Models.DB
{
    public class DBFileReport : RealmObject
    {
        /// <summary>
        /// Because the file name is the primary key, each file has at most one stored report.
        /// </summary>
        [PrimaryKey]
        public string FileName { get; set; }
        public string ReportId { get; set; }
        public string ReportName { get; set; }
        public string ReportVersion { get; set; }
        public string ThreeLetterLanguage { get; set; }
        public DateTimeOffset? CreatedDate { get; set; }
        /// <summary>
        /// Getter-only, so callers add and remove items on the list Realm supplies rather than
        /// replacing it.
        /// </summary>
        public IList<DBFileReportConfifuration> Configurations { get; }
        public int StatusTypeInt { get; set; } = 0;
        /// <summary>
        /// Only StatusTypeInt is persisted, and there is no setter, so status changes go through
        /// the int.
        /// </summary>
        [Ignored]
        public ReportItemStatusType StatusType { get { return (ReportItemStatusType)StatusTypeInt; } }
        public bool IsViewed { get; set; } = false;
        public string ErrorMessage { get; set; }
    }

    public class DBFileReportConfifuration : RealmObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Result { get; set; }
        public string DisplayResult { get; set; }
        public int ConfigurationTypeInt { get; set; }
        [Ignored]
        public ReportConfigurationType ConfigurationType { get { return (ReportConfigurationType)ConfigurationTypeInt; } }
        /// <summary>
        /// Lets a configuration reach its parent report.
        /// </summary>
        public DBFileReport Report { get; set; }
    }
}
