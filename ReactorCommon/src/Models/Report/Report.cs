/*
 * Holds a report's id, name and list of input configurations; the list is kept by reference, not
 * copied.
 */
using Reactor.Common.Models.Report;
using System.Collections.Generic;

namespace Reactor.Common.Models.Report
{
    public class Report
    {
        public Report(string id, string name, List<BaseReportConfiguration> configurations)
        {
            Id = id;
            Name = name;
            Configurations = configurations;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public List<BaseReportConfiguration> Configurations { get; set; }
    }
}
