/*
 * Builds a read-only list of title and value rows describing one saved report's configuration.
 * Prepare receives a Parameter naming a file and looks up the matching report through
 * ReportService. It adds a type row first, then one row per configuration, and finally raises a
 * change notification for the list. Rows are appended to the existing list, so each call to
 * Prepare adds to whatever earlier calls left there.
 */
using System.Collections.Generic;
using System.Linq;
using Reactor.Common.Models.Report;
using Reactor.Common.Resources;
using Reactor.Common.Services;
using Reactor.Common.ViewModels.Base;

namespace Reactor.Common.ViewModels
{
    public class ReportConfigurationInfoViewModel : BaseViewModel
    {
        public List<ReportConfigurationInfoItemViewModel> ConfigurationInfoSource { get; set; } = new List<ReportConfigurationInfoItemViewModel>();

        public ReportConfigurationInfoViewModel()
        {
        }

        public override void Prepare(object parameter)
        {
            // Any other parameter, including null, skips the lookup but still raises the
            // notification below.
            if (parameter is Parameter p) 
            {
                var fileName = p.FileName;
                // Matches the file name exactly; with no match, report is null and the type row
                // gets a null value.
                var report = ReportService.Instance.GetFileReports().FirstOrDefault(f => f.FileName == fileName);

                ConfigurationInfoSource.Add(new ReportConfigurationInfoItemViewModel
                {
                    Title = StringRes.Type.ToUpper(),
                    Value = report?.ReportName
                });

                // A null report or null configurations falls back to an empty sequence, so nothing
                // is added; an empty DisplayResult shows a dash.
                ConfigurationInfoSource.AddRange(report?.Configurations?.Select(c => new ReportConfigurationInfoItemViewModel
                {
                    Title = c.Name.ToUpper(),
                    Value = string.IsNullOrEmpty(c.DisplayResult) ? "—" : c.DisplayResult
                }) ?? Enumerable.Empty<ReportConfigurationInfoItemViewModel>());
            }

            RaisePropertyChanged("ConfigurationInfoSource");
        }

        /// <summary>
        /// Carries the file name that Prepare uses to find the report.
        /// </summary>
        public class Parameter
        {
            public string FileName { get; }

            public Parameter(string fileName)
            {
                FileName = fileName;
            }
        }
    }
}
