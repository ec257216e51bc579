// Stand-in for the Reactor reactor service (not served here): reactor lists, assignment, filters.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace ReactorCloud
{
    /// <summary>
    /// /reactor-service/...: reactor search (app token), the company dashboard list with its
    /// default filter, the company list, assignment requests and saved filters.
    /// </summary>
    public static class ReactorEndpoints
    {
        public static void Map(CloudServer server)
        {
            var state = server.State;
            server.Route("GET", "/reactor-service/reactor/search", (http, body) =>
                !state.IsAppOrUserAuthorized(http.Request.Headers.Authorization)
                    ? Results.StatusCode(401)
                    : CloudServer.Json(Imeis(http).Select(state.FindReactor).Where(r => r != null).Select(r => Details(state, r, null))));
            server.Route("GET", "/reactor-service/bff/dashboard", (http, body) => UserEndpoints.WithUser(state, http, user =>
            {
                var company = state.ActiveCompany(user);
                var filter = company?.Filters.FirstOrDefault(f => (bool?)f["default"] == true);
                var reactors = CompanyReactors(state, company, Imeis(http)).Where(r => Matches(r, filter));
                return CloudServer.Json(new
                {
                    reactors = reactors.Select(r => Details(state, r, company)),
                    defaultFilter = new { id = (string)filter?["id"] ?? string.Empty, name = (string)filter?["name"] ?? string.Empty }
                });
            }));
            server.Route("POST", "/reactor-service/reactor/my/advanced-search", (http, body) => UserEndpoints.WithUser(state, http, user =>
            {
                var company = state.ActiveCompany(user);
                var extra = (CloudServer.Get(body, "Imeis") as JArray ?? new JArray()).Select(i => (string)i);
                var page = int.TryParse(http.Request.Query["page"], out var p) ? p : 0;
                var size = int.TryParse(http.Request.Query["size"], out var s) ? s : 20;
                var reactors = CompanyReactors(state, company, extra).OrderBy(r => r.Name, StringComparer.OrdinalIgnoreCase).Skip(page * size).Take(size);
                return CloudServer.Json(new { content = reactors.Select(r => Details(state, r, company)) });
            }));
            server.Route("POST", "/reactor-service/reactor/assignment", (http, body) => UserEndpoints.WithUser(state, http, user =>
            {
                var company = state.ActiveCompany(user);
                var reactor = state.FindReactor(CloudServer.Text(body, "Imei"));
                if (company == null || reactor == null || reactor.ReadKey != CloudServer.Text(body, "Key") || reactor.Status == "ASSIGNED")
                {
                    return Results.StatusCode(404);
                }

                reactor.CompanyId = company.Id;
                reactor.Status = "PENDING_ASSIGNMENT";
                reactor.AccessLevel = "READ_REPORT";
                return CloudServer.Json(Details(state, reactor, company));
            }));
            server.Route("PUT", "/reactor-service/reactor/assignment/confirm", (http, body) => UserEndpoints.WithUser(state, http, user =>
            {
                var company = state.ActiveCompany(user);
                var reactor = state.Reactors.FirstOrDefault(r => r.Id == (string)http.Request.Query["reactorId"]);
                if (company == null || company.Id != (string)http.Request.Query["companyId"] || reactor == null
                    || reactor.ReadKey != (string)http.Request.Query["readKey"] || (reactor.CompanyId != null && reactor.CompanyId != company.Id))
                {
                    return Results.StatusCode(404);
                }

                reactor.CompanyId = company.Id;
                reactor.Status = "ASSIGNED";
                reactor.AccessLevel = reactor.AccessLevel ?? "READ_REPORT";
                return CloudServer.Json(Details(state, reactor, company));
            }));
            server.Route("GET", "/reactor-service/filter/my", (http, body) => UserEndpoints.WithUser(state, http, user =>
                CloudServer.Json(state.ActiveCompany(user)?.Filters ?? new List<JObject>())));
            server.Route("PUT", "/reactor-service/filter/{id}/default", (http, body) => UserEndpoints.WithUser(state, http, user =>
            {
                var filters = state.ActiveCompany(user)?.Filters ?? new List<JObject>();
                var id = (string)http.Request.RouteValues["id"];
                if (!filters.Any(f => (string)f["id"] == id))
                {
                    return Results.StatusCode(404);
                }

                filters.ForEach(f => f["default"] = (string)f["id"] == id);
                return CloudServer.Json(true);
            }));
            server.Route("DELETE", "/reactor-service/filter/default", (http, body) => UserEndpoints.WithUser(state, http, user =>
            {
                (state.ActiveCompany(user)?.Filters ?? new List<JObject>()).ForEach(f => f["default"] = false);
                return CloudServer.Json(true);
            }));
        }

        private static IEnumerable<string> Imeis(HttpContext http)
        {
            return http.Request.Query["imeis"].Where(i => !string.IsNullOrEmpty(i));
        }

        /// <summary>The company's assigned reactors, then the other known reactors among <paramref name="extraImeis"/>.</summary>
        private static List<ReactorRecord> CompanyReactors(CloudState state, CompanyRecord company, IEnumerable<string> extraImeis)
        {
            var reactors = state.Reactors.Where(r => company != null && r.CompanyId == company.Id && r.Status == "ASSIGNED").ToList();
            reactors.AddRange(extraImeis.Select(state.FindReactor).Where(r => r != null && !reactors.Contains(r)));
            return reactors;
        }

        /// <summary>True when the reactor meets every condition of the filter (SYSTEM_FAMILY, MODEL, NAME).</summary>
        private static bool Matches(ReactorRecord reactor, JObject filter)
        {
            foreach (var condition in (filter?["conditions"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var values = (condition["value"]?["values"] as JArray ?? new JArray()).Select(v => (string)v).ToList();
                var conditionId = (string)condition["conditionId"];
                var actual = conditionId == "SYSTEM_FAMILY" ? reactor.Text("SystemFamily") : conditionId == "MODEL" ? reactor.Model : reactor.Name;
                var match = conditionId == "NAME"
                    ? values.Any(v => actual.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0)
                    : values.Any(v => string.Equals(v, actual, StringComparison.OrdinalIgnoreCase));
                if (!match)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>A reactor as ReactorDetails; the read key is given only to its own company with access.</summary>
        private static JObject Details(CloudState state, ReactorRecord reactor, CompanyRecord company)
        {
            var details = new JObject
            {
                ["id"] = reactor.Id,
                ["name"] = reactor.Name,
                ["model"] = reactor.Model,
                ["imei"] = reactor.Imei,
                ["companyId"] = reactor.CompanyId,
                ["companyName"] = state.FindCompany(reactor.CompanyId)?.Name
            };
            if (company != null && reactor.CompanyId == company.Id && reactor.AccessLevel != "NO_ACCESS")
            {
                details["key"] = reactor.ReadKey;
            }

            if (reactor.AccessLevel != null)
            {
                details["accessLevel"] = reactor.AccessLevel;
            }

            if (reactor.Status != null)
            {
                details["status"] = reactor.Status;
            }

            return details;
        }
    }
}
