/*
 * Takes a snapshot of a filled-in report for storage as a file, copying each configuration's id,
 * name, submit value and display text into flat records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.Report
{
    public class FileReport
    {
        public FileReport()
        {
            
        }

        /// <summary>
        /// CreatedDate starts as null and IsViewed as false; report.Configurations must not be
        /// null, because Select projects it into a new list.
        /// </summary>
        public FileReport(string fileName, string reportVersion, string threeLetterLanguage, Models.Report.Report report, ReportItemStatusType statusType) : this()
        {
            FileName = fileName;
            ReportVersion = reportVersion;
            ThreeLetterLanguage = threeLetterLanguage;
            CreatedDate = null;
            ReportId = report.Id;
            ReportName = report.Name;
            StatusType = statusType;
            Configurations = report.Configurations.Select(c =>
            {
                // Multi-reactor inputs store the full comma-separated names instead of the short
                // form, which shows only a count when several reactors are chosen.
                var displayResult = c.DisplayResult;

                if (c is MultiReactorsReportConfiguration multi)
                {
                    displayResult = multi.FullDisplayResult;
                }
                
                return new FileReportConfifuration
                {
                    ConfigurationType = c.ConfigurationType,
                    Id = c.ItemId,
                    Name = c.DisplayName,
                    Result = c.ObjectResult,
                    DisplayResult = displayResult,
                };
            }).ToList();
        }

        public string FileName { get; set; }

        public string ReportId { get; set; }

        public string ReportName { get; set; }

        public string ReportVersion { get; set; }

        public string ThreeLetterLanguage { get; set; }

        public DateTime? CreatedDate { get; set; }

        public List<FileReportConfifuration> Configurations { get; set; }

        public ReportItemStatusType StatusType { get; set; }

        public bool IsViewed { get; set; }
        
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Flat copy of one configuration; Result holds whatever ObjectResult returned, such as a
    /// string, a boolean, a list or an array of device tokens.
    /// </summary>
    public class FileReportConfifuration
    {
        public ReportConfigurationType ConfigurationType { get; set; }

        public string Id { get; set; }
        
        public string Name { get; set; }

        public object Result { get; set; }

        public string DisplayResult { get; set; }
    }
}
